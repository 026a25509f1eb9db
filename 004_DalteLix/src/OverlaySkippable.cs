using UI.Runtime;

/// <summary>
/// An overlay the player can skip: south or start, once the no-input time of its opening
/// (GetNoInputTime) is over. A debug build sets it up for debugging (screenSetupDebug) when it is
/// created.
/// </summary>
public abstract class OverlaySkippable : TiniesOverlay
{
    protected override void screenCreated()
    {
        base.screenCreated();
        if (isDebugContext())
        {
            screenSetupDebug();
        }
    }

    protected virtual void screenSetupDebug()
    {
    }

    /// <summary>
    /// Seconds without input from the opening.
    /// </summary>
    protected virtual float GetNoInputTime()
    {
        return 0f;
    }

    protected override void reactBeforeOpening()
    {
        base.reactBeforeOpening();
        SetNoInputTime(GetNoInputTime());
    }

    protected override bool OnButtonReleased(InputButtons type)
    {
        if (type == InputButtons.PAD_SOUTH || type == InputButtons.START)
        {
            solveSkipped();
            return true;
        }
        return base.OnButtonReleased(type);
    }

    protected virtual void solveSkipped()
    {
        log("skipped");
    }
}
