using UnityEngine;

/// <summary>
/// Runs the village events: when a narrative tunnel of the arrival ends, the first village event
/// whose conditions hold becomes available; an event that ends is made unavailable.
/// </summary>
public class CareActivitiesShowManager : MonoBehaviour
{
    /// <summary>
    /// The narrative sequences an arrival in the village may play before the care.
    /// </summary>
    public enum VillageNarrativeTunnel
    {
        NONE,
        NO_PRISON,
        LANTERN_CUIT,
        EGGS_APPEAR,
        EGGS_HATCH,
        RETOUR_LANDSLIDE,
    }

    public static CareActivitiesShowManager Instance { get; private set; }

    [SerializeField, ReadOnly]
    VillageNarrativeTunnel lastTunnel;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// The village event made available after that tunnel; null when none can run.
    /// </summary>
    public CareActivityVillageEvent onVillageNarrativeTunnelEnded(VillageNarrativeTunnel tunnel)
    {
        lastTunnel = tunnel;
        foreach (var ev in TinyFacebook.getGroup<CareActivityVillageEvent>())
        {
            if (ev.TryToMakeAvailableThisEvent())
            {
                return ev;
            }
        }
        return null;
    }

    public void StopActivity(VillageCareActivity activity)
    {
        activity.MakeUnavailable();
    }
}
