using UnityEngine;

/// <summary>
/// The places of the village: one per building, and numbered slots per meta type for the other
/// buildables.
/// </summary>
public class ConstructionPresets : TiniesAtom
{
    [System.Serializable]
    public struct MetaSlots
    {
        public MetaType meta;
        public ConstructionPresetPosition[] slots;
    }

    [SerializeField]
    ConstructionPresetPosition[] buildings;
    [SerializeField]
    MetaSlots[] metaSlots;

    protected override void build()
    {
        base.build();
        foreach (var ms in metaSlots)
        {
            for (int i = 0; i < ms.slots.Length; i++)
            {
                ms.slots[i].Index = i;
            }
        }
    }

    /// <summary>
    /// The place of that building; null when it has none.
    /// </summary>
    public ConstructionPresetPosition getBuildingPreset(TinyIdentity building)
    {
        foreach (var p in buildings)
        {
            if (p.identity.compare(building))
            {
                return p;
            }
        }
        return null;
    }

    /// <summary>
    /// The slots of a meta type; null when it has none.
    /// </summary>
    public ConstructionPresetPosition[] getSlots(MetaType meta)
    {
        foreach (var ms in metaSlots)
        {
            if (ms.meta == meta)
            {
                return ms.slots;
            }
        }
        return null;
    }

    /// <summary>
    /// Slot index of a meta type; null when out of range.
    /// </summary>
    public ConstructionPresetPosition get(MetaType meta, int index)
    {
        var slots = getSlots(meta);
        if (slots == null || index < 0 || index >= slots.Length)
        {
            return null;
        }
        return slots[index];
    }
}
