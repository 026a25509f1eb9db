/*
 * Obsolete serializable holder pairing a buildable with a preset slot and bounds. It counts as
 * placed once a slot is set, and the bounds are built lazily on first access.
 */
using UnityEngine;

[System.Serializable]
[System.Obsolete]
public class WrapperBuildable
{
    protected bool _isPositionValid = false;

    public bool IsPositionValid
    {
        get
        {
            return _isPositionValid;
        }
    }


    private WrapperBuildableBounds _bounds;//not serialized

    private OisterBuildable _buildable;

    public OisterBuildable getBuildableItem()
    {
        return _buildable;
    }

    private ConstructionPresetPosition _slot;

    public bool IsPlaced
    {
        get
        {
            return _slot != null;
        }
    }

    public WrapperBuildableBounds Bounds
    {
        get { // just-in-time init
            if (_bounds == null)
                initBounds();

            return _bounds;
        }
    }

    /// <summary>
    /// Repeated calls do nothing once the bounds exist, so the Bounds getter can call this safely
    /// every time.
    /// </summary>
    public void initBounds()
    {
        if (_bounds != null)
            return;

        _bounds = new WrapperBuildableBounds();
        _bounds.initBounds(_buildable);
    }
}
