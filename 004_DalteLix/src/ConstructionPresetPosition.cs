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
    /// The place is free again.
    /// </summary>
    public void unplace()
    {
        occupant = null;
    }
}
