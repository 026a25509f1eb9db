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
    /// The first free slot of a meta type; null when none is.
    /// </summary>
    public ConstructionPresetPosition getFirst(MetaType meta)
    {
        var slots = getSlots(meta);
        if (slots == null)
        {
            return null;
        }
        foreach (var slot in slots)
        {
            if (!slot.IsFilled)
            {
                return slot;
            }
        }
        return null;
    }

    /// <summary>
    /// The next free slot from current in that direction (round the slots); current when no other
    /// is free.
    /// </summary>
    public ConstructionPresetPosition getNextAvailable(MetaType meta, int direction, ConstructionPresetPosition current)
    {
        var slots = getSlots(meta);
        if (slots == null)
        {
            return current;
        }
        int start = System.Array.IndexOf(slots, current);
        for (int i = 1; i <= slots.Length; i++)
        {
            var slot = slots[((start + direction * i) % slots.Length + slots.Length) % slots.Length];
            if (!slot.IsFilled)
            {
                return slot;
            }
        }
        return current;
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
