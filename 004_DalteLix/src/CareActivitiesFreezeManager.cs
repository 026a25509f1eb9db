using System.Linq;
using UnityEngine;

/// <summary>
/// Freezes the cares on show while an event runs (see CareActivitiesShowManager), and unfreezes
/// them after.
/// </summary>
public class CareActivitiesFreezeManager : MonoBehaviour
{
    public static CareActivitiesFreezeManager Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    public void FreezeActivities()
    {
        foreach (var care in CareActivitiesShowManager.Instance.Shown.ToArray())
        {
            care.Freeze();
        }
    }

    public void UnFreezeActivities()
    {
        foreach (var care in CareActivitiesShowManager.Instance.Shown.ToArray())
        {
            care.UnFreeze();
        }
    }
}
