using UnityEngine;

/// <summary>
/// A care of the village that the player runs through its trigger: Activation starts it (the
/// trigger hides meanwhile), Desactivation stops it; success and stop are told to subclasses.
/// </summary>
public abstract class VillageCareActivity : VillageCareObject
{
    [Tooltip("what the tinies interact with to run this care")]
    [SerializeField]
    protected OisterTouchable trigger;

    /// <summary>
    /// A tiny interacting with the trigger (an activable tiny) starts the care.
    /// </summary>
    protected override void build()
    {
        base.build();
        if (trigger is OisterCareActivableTiny activable)
        {
            activable.onInteraction += _ => Activation();
        }
    }

    /// <summary>
    /// Unlocked in the save: a care saved as an unlockable waits for its unlock, the others are.
    /// </summary>
    public bool IsUnlock()
    {
        return !(SaveBlob is TaveUnlockable unlockable) || unlockable.IsUnlock;
    }

    /// <summary>
    /// Shows or hides the visual of the care.
    /// </summary>
    protected void ShowVisuals(bool show)
    {
        Appearance?.VisualPivot.gameObject.SetActive(show);
    }

    public virtual void Activation()
    {
        trigger?.SetFindable(false);
    }

    protected virtual void Desactivation()
    {
        OnActivityStop();
    }

    public virtual void OnActivitySuccess()
    {
    }

    public virtual void OnActivityStop()
    {
    }
}
