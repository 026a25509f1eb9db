using DalteLix.UIComponent;
using UnityEngine;

/// <summary>
/// The cursor of the village decorator, in world space: it follows the view's cursor position at
/// its default size, or frames the box of the item it focuses.
/// </summary>
public class ConstructionCursor : UIComponent
{
    [SerializeField]
    private Vector2 defaultSize = Vector2.one;

    public void SetPosition(Vector2 position)
    {
        transform.position = new Vector3(position.x, position.y, transform.position.z);
    }

    public void ResetToDefaultSize()
    {
        transform.localScale = new Vector3(defaultSize.x, defaultSize.y, 1f);
    }

    public void SetSizeAndPositionToBBox(BoundingBoxBounds box)
    {
        Bounds bounds = box.bbWorld;
        SetPosition(bounds.center);
        transform.localScale = new Vector3(bounds.size.x, bounds.size.y, 1f);
    }
}
