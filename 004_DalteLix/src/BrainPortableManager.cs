using System;
using UnityEngine;

/// <summary>
/// The scene object that keeps the portables: brains the tinies carry, made by the tiny factory.
/// Reached through instance while it lives.
/// </summary>
public class BrainPortableManager : MonoBehaviour
{
    public static BrainPortableManager instance;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this) instance = null;
    }

    public Type GetFactoryType()
    {
        return typeof(FactoryTiny);
    }
}
