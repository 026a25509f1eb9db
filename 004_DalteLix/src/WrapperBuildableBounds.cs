using UnityEngine;

/// <summary>
/// The box of a buildable, taken from its bounding box.
/// </summary>
public class WrapperBuildableBounds
{
    Bounds relative;

    public void initBounds(OisterBuildable buildable)
    {
        if (buildable != null && buildable.HasBbox)
        {
            relative = buildable.RelativeBounds;
        }
    }
}
