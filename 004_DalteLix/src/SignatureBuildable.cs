/*
 * A signature for buildable things. Known state comes from Encyclopedia membership, constructed
 * state and slot come from a save blob through SaveViewEncyclopedia, and the codex checks come
 * from substrings of the sub identifier. unlockDependencies adds each entry of unlockOnConstructed
 * to the encyclopedia. The nested BuildableSaveData holds constructed, slot, tint and variant, and
 * resets its defaults before deserialization.
 */
using System.Runtime.Serialization;
using UnityEngine;

public class SignatureBuildable : SignatureEncyclopedia // BUILDABLE
{
    public Sprite lockedIcon;
    [Tooltip("also added to encyclo when found/collected")]
    public SignatureBuildable[] unlockOnConstructed;
    public bool IsKnown => Encyclopedia.Instance.Contains(this);
    public bool IsConstructed
    {
        get
        {
            var blob = SaveViewEncyclopedia.getBuildableBlob(this);
            return (blob != null && blob.constructed);
        }
    }

    public bool HasSlot
    {
        // Slot -1 means no slot. A missing blob counts as no slot.
        get { return SaveViewEncyclopedia.GetBuildableSlot(this) >= 0; }
    }

    public bool IsCodex
    {
        get
        {
            // This match is case-sensitive, while IsCodexOfMeta lowercases both sides.
            return this.IdentitySub.Contains("codex_");
        }
    }
    public bool IsCodexOfMeta(MetaType meta)
    { 
        // Matches the meta name anywhere in the sub, e.g. sub "codex_Building" with
        // MetaType.building gives "codex_building" containing "building", which is true.
        return this.IdentitySub.ToLower().Contains(meta.ToString().ToLower())
            ;
    }

    /// each module calls is "unlockDependencies" obviously for unlocking peculiear things belonging to this module
    public void unlockDependencies()
    {
        if(unlockOnConstructed == null) return; //old null on the fly, or not configured during editor
        if(unlockOnConstructed.Length == 0) return;
        foreach (var item in unlockOnConstructed)
        {
            Encyclopedia.Instance.AddItem(item);
        }
    }

    public bool UnlockAnyCodex
    {
        get
        {
            // Returns true as soon as any listed buildable is a codex. A null or empty list gives
            // false.
            if(unlockOnConstructed==null) return false;
            foreach (var item in unlockOnConstructed)
            {
                if (item.IsCodex)
                {
                    return true;
                }
            }

            return false;
        }
    }

    public bool WillUnlockCodex(MetaType meta)
    {
        if(unlockOnConstructed==null) return false;
        foreach (var item in unlockOnConstructed)
        {
            if (item.IsCodexOfMeta(meta))
            {
                return true;
            }
        }

        return false;
    }



    [System.Serializable]
    // 2.1.6| surcharge pour ajouter le slot info
    public class BuildableSaveData : EncyclopedicData.DataSpecific
    {
        public bool constructed;
        public int slot = -1;
        
        [System.Runtime.Serialization.OptionalField] 
        public int tint;
        [System.Runtime.Serialization.OptionalField] 
        public string variant;

        /// <summary>
        /// OnDeserializing runs before the stream's values are assigned. Fields present in the data
        /// overwrite these defaults, and only missing fields keep slot -1, tint 0 and an empty
        /// variant.
        /// </summary>
        [OnDeserializing]
        void OnDeserializing(StreamingContext ctx) // see https://stackoverflow.com/questions/14407708/newer-version-of-c-sharp-class-doesnt-include-new-field-from-serialized-old-ver
        {
            //just for str type
            this.slot = -1;
            this.tint = 0;
            this.variant = string.Empty;
        }
        
        public override string ToString()
        {
            return "buildable.placed?" + this.constructed;
        }
    }
}
