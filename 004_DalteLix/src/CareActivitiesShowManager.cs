using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The show of the village cares. When a narrative tunnel of the arrival ends, the chores go
/// through the village cycle (the soiled cleanable zones show), the help and play cares that no event
/// manages and the progress objects with enough oisifs show, the quests and then the first village
/// event whose conditions hold become available; an event or quest that ends is stopped and made
/// unavailable. The cares tell it when they become available or not (Subscribe…): those are the
/// cares on show.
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

    readonly List<VillageCareObject> shown = new List<VillageCareObject>();

    public IReadOnlyList<VillageCareObject> Shown => shown;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// The village event made available after that tunnel; null when none can run. The facebook
    /// keeps the cares of a village left before: those are gone.
    /// </summary>
    public CareActivityVillageEvent onVillageNarrativeTunnelEnded(VillageNarrativeTunnel tunnel)
    {
        lastTunnel = tunnel;
        foreach (var chore in TinyFacebook.getGroup<CareActivityChores>().Where(c => c != null).ToArray())
        {
            chore.InitializeSoiling();
        }
        foreach (var zone in TinyFacebook.getGroup<VillageCareObject>().OfType<VillageCleanableZone>().Where(z => z != null).ToArray())
        {
            if (zone.IsVillageActive())
            {
                zone.MakeAvailable();
            }
        }
        foreach (var care in TinyFacebook.getGroup<CareActivityHelp>().Cast<CareActivityAnimated>().Concat(TinyFacebook.getGroup<CareActivityPlay>()).Where(c => c != null && !c.IsManagedbyCareEvent).ToArray())
        {
            care.MakeAvailable();
        }
        foreach (var progress in TinyFacebook.getGroup<VillageCareObject>().OfType<VillageProgressObject>().Where(p => p != null && p.OisifCount <= SaveViewEvents.CountOisif()).ToArray())
        {
            progress.MakeAvailable();
        }
        foreach (var quest in TinyFacebook.getGroup<CareActivityVillageQuest>().Where(q => q != null).ToArray())
        {
            quest.TryToMakeAvailableThisEvent();
        }
        foreach (var ev in TinyFacebook.getGroup<CareActivityVillageEvent>().Where(e => e != null))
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
        activity.OnActivityStop();
        activity.MakeUnavailable();
    }

    public void SubscribeHelpable(CareActivityHelp help, bool sub) => subscribe(help, sub);

    public void SubscribePlayable(CareActivityPlay play, bool sub) => subscribe(play, sub);

    public void SubscribeVillageQuest(CareActivityVillageQuest quest, bool sub) => subscribe(quest, sub);

    public void SubscribeCleanableZone(VillageCleanableZone zone, bool sub) => subscribe(zone, sub);

    public void SubscribeProgressObject(VillageProgressObject progress, bool sub) => subscribe(progress, sub);

    void subscribe(VillageCareObject care, bool sub)
    {
        shown.Remove(care);
        if (sub)
        {
            shown.Add(care);
        }
    }
}
