using UnityEngine;

/// <summary>
/// A place of the village where a buildable can stand. Building places belong to one building
/// (identity); the other places are slots of a meta type, numbered by ConstructionPresets.
/// </summary>
public class ConstructionPresetPosition : MonoBehaviour
{
    [Tooltip("building that owns this place (building places only)")]
    public TinyIdentity identity;

    [SerializeField, ReadOnly]
    OisterBuildable occupant;

    /// <summary>
    /// A buildable stands here.
    /// </summary>
    public bool IsFilled => occupant != null;

    /// <summary>
    /// Rank of the place among the slots of its meta type.
    /// </summary>
    public int Index { get; set; }

    /// <summary>
    /// The buildable moves here and keeps this place.
    /// </summary>
    public void placeTo(OisterBuildable buildable)
    {
        occupant = buildable;
        buildable.transform.position = transform.position;
        buildable.reactSlotPlacement(this);
    }

    /// <summary>
    /// The buildable shows here as a ghost, allowed while the place is free.
    /// </summary>
    public void ghostTo(OisterBuildable buildable)
    {
        buildable.transform.position = transform.position;
        buildable.setStateGhosting(!IsFilled);
    }

    /// <summary>
    /// The ghost leaves the place: the place keeps nothing of it (the buildable moves on or is
    /// unfocused by the menu).
    /// </summary>
    public void clear()
    {
    }

    /// <summary>
    /// The place is free again.
    /// </summary>
    public void unplace()
    {
        occupant = null;
    }
}
