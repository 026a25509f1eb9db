using UnityEngine;

/// <summary>
/// Freezes the cares of the village while an event runs.
/// </summary>
public class CareActivitiesFreezeManager : MonoBehaviour
{
    public static CareActivitiesFreezeManager Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }
}
