using System;

/// <summary>
/// Portal of the world: an area the critters pass through. onCross tells of each crosser that
/// passes it (out of the area), true, or comes back in, false.
/// </summary>
public class ZonePortal : OisterAreaTracker
{
    public Action<ZonePortal, iZoneCrosser, bool> onCross;

    /// <summary>
    /// A crosser stands in the area.
    /// </summary>
    public bool HasPresence => ContainsCount() > 0;

    protected virtual bool CrossOnEnter => false;

    protected override void onEnter(BrainBase brain)
    {
        base.onEnter(brain);
        onCross?.Invoke(this, brain, CrossOnEnter);
    }

    protected override void onExit(BrainBase brain)
    {
        base.onExit(brain);
        onCross?.Invoke(this, brain, !CrossOnEnter);
    }
}
