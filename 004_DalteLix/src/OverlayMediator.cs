using DalteLix.Phyla;
using DalteLix.UIComponent;
using UI.Runtime;

/// <summary>
/// Overlay made of UI components that notify it of what happens to them. Its own buttons: the
/// bumpers (reactTriggerBump) and back (east), which closes it when it may.
/// </summary>
public class OverlayMediator : TiniesOverlay, IUIComponentMediator
{
    public virtual bool isVerbose => false;

    public virtual void Notify(UIComponent sender, string eventName)
    {
    }

    protected virtual bool canClose() => true;

    protected virtual void reactTriggerBump(bool left, bool right)
    {
    }

    /// <summary>
    /// Opened with no game running (no save), as when its scene is played alone.
    /// </summary>
    protected bool isDebugContext() => !SaveMgr.HasSave;

    protected override bool OnButtonReleased(InputButtons type)
    {
        switch (type)
        {
            case InputButtons.BL:
            case InputButtons.BR:
                reactTriggerBump(type == InputButtons.BL, type == InputButtons.BR);
                return true;
            case InputButtons.PAD_EAST:
                if (!canClose()) return false;
                close();
                return true;
        }
        return base.OnButtonReleased(type);
    }
}
