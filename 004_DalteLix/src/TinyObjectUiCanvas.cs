using UnityEngine;

/// <summary>
/// A UI object drawn by its own canvas, enabled with its visibility.
/// </summary>
public abstract class TinyObjectUiCanvas : TinyObjectUi
{
    Canvas canvas;

    protected override void uiCreate()
    {
        base.uiCreate();
        canvas = GetComponent<Canvas>();
    }

    protected override void applyVisiblity(bool visible)
    {
        base.applyVisiblity(visible);
        if (canvas != null) canvas.enabled = visible;
    }
}
