using System;

/// <summary>
/// A tiny of the village that a care hands to the player: interacting with it is told to those who
/// listen (the care it triggers, a quest giver's feedback).
/// </summary>
public class OisterCareActivableTiny : OisterTouchable
{
    public Action<OisterCareActivableTiny> onInteraction;

    public override void StartInteraction(BrainBase brain, string action)
    {
        base.StartInteraction(brain, action);
        onInteraction?.Invoke(this);
    }
}
