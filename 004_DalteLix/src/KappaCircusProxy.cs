using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The circus of a tiny: the tinies that follow it.
/// </summary>
public class KappaCircusProxy : MonoBehaviour
{
    [SerializeField]
    List<BrainBase> members = new List<BrainBase>();

    public int Count() => members.Count;
}
