using System.Collections.Generic;
using fwp.industries.facebook;

/// <summary>
/// An area of the world that keeps track of the tinies inside its box: tinies listen to the
/// trigger areas (TriggersChecker) and the area hears them enter and leave.
/// </summary>
public class OisterAreaTinyTracker : OisterBase, ITriggerAreaActive, iTiniesFacebook
{
    public BoundingBoxBounds bbox;

    readonly List<BrainCritterTiny> tinies = new List<BrainCritterTiny>();

    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        TinyFacebook.sub(this);
    }

    public bool IsUsable() => isMaterialized() && bbox.isUsable();

    public bool inArea(BoundingBoxBounds bounds) => bbox.overlaps(bounds);

    public void TriggerEntered(ITriggerReactor reactor)
    {
        if (reactor is BrainCritterTiny tiny && !tinies.Contains(tiny)) tinies.Add(tiny);
    }

    public void TriggerExited(ITriggerReactor reactor)
    {
        tinies.Remove(reactor as BrainCritterTiny);
    }

    /// <summary>
    /// A tiny of this job (identity) is in the area.
    /// </summary>
    public bool Contains(string identity)
    {
        return Inside().Exists(t => t.signature.isJob(identity));
    }

    public int ContainsCount() => Inside().Count;

    /// <summary>
    /// A tiny destroyed inside is never told to leave: it is dropped here.
    /// </summary>
    List<BrainCritterTiny> Inside()
    {
        tinies.RemoveAll(t => t == null);
        return tinies;
    }
}
