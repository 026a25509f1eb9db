using UnityEngine;

/// <summary>
/// Touchable that is findable only while its conditions hold (looked at each time it
/// materializes).
/// </summary>
public class MeldalinConditionalTouchable : MeldalinTouchable
{
    public enum veb
    {
        silent,
        verbose
    }

    protected veb Verbosity => isVerbose() ? veb.verbose : veb.silent;

    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        SetFindable(AreTicondsSatisfied());
    }

    /// <summary>
    /// Logs where it stands.
    /// </summary>
    protected void setStampDebug()
    {
        Debug.Log(getStamp() + stringifyFormatStatus(IsFindable(), "findable"), this);
    }
}
