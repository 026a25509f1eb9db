/*
 * A farmable ingredient whose growth lives in a save blob read through SaveViewEncyclopedia.
 * growStates lists the cycle cost of each stage, and TotalCycles sums them. passCycle advances the
 * blob's cycle until IsGrown and marks the active save dirty. GetSpriteByCycle maps the current
 * cycle onto a stage sprite. Harvest is tracked separately as Encyclopedia membership, so
 * CanHarvest means grown and not yet collected.
 */
using fwp.industries;
using selnelix.save;
using UnityEngine;


[CreateAssetMenuAttribute(menuName = "Merlies/Signatures/ingr farmables", order = 1)]
public class SignatureFarmables : SignatureIngredients
{
    [Header("farmable")]
    [Header("each grow steps data")]
    public FarmState[] growStates;
    [Header("sprite for final state")]
    public Sprite finalState; // this visual represent the crop AFTER ValueCyclesToGrow

    [System.Serializable]
    public class FarmableSaveData : EncyclopedicData.DataSpecific
    {
        public int cycle; // determine les states de growth
        
        public override string ToString()
        {
            return "farm.cycle=" + cycle.ToString();
        }
    }
    
    /// <summary>
    /// Each access goes back to SaveViewEncyclopedia for the blob.
    /// </summary>
    public FarmableSaveData Blob => SaveViewEncyclopedia.getFarmableBlob(this);
    public int TotalCycles
    {
        get
        {
            int total = 0;
            foreach (var state in this.growStates)
            {
                total += state.requiredCycle;
            }
            return total;
        }
    }

    public void passCycle()
    {
        var total = TotalCycles;
        var cycle = Blob.cycle;
        // A grown crop is left unchanged and the save is not marked dirty.
        if (IsGrown)
        {
            return;
        }

        cycle += 1;
        Blob.cycle = cycle;

        SaveMgr.SaveActive.setDirty("farmable.grow");
    }

    public bool IsGrown
    {
        get
        {
            if (SaveMgr.HasSave == false) return false;
            // The crop is grown only once the cycle passes the total. With stages of 2 and 3
            // cycles, TotalCycles is 5 and IsGrown turns true at cycle 6. Without a save it stays
            // false.
            return TotalCycles < Blob.cycle ;
        }
    }

    public bool CanHarvest
    {
        get
        {
            bool grown = IsGrown;
            return grown && !this.Harvested;
        }
    }
    public bool Harvested { get { return Encyclopedia.Instance.Contains(this); } }

    public Sprite GetSpriteByCycle()
    {
        int cycle = Blob.cycle;

        // With no stages, the final sprite is shown for every cycle, including zero.
        if (growStates.Length == 0)
        {
            return finalState;
        }

        if (cycle <= 0)
        {
            return null; // debout dans le sol
        }
        if (cycle > TotalCycles)
        {
            return finalState; // touched terminal state
        }

        // With stages of 2 and 3: cycles 1–2 show stage 0 and cycles 3–5 show stage 1. Cycle 6 or
        // more was already sent to finalState above.
        int threshold = 0;
        for (int i = 0; i < growStates.Length; i++)
        {
            threshold += growStates[i].requiredCycle;
            if (cycle <= threshold)
            {
                return growStates[i].visual;
            }
        }

        return finalState;
    }
    public override string ToString()
    {
        // Outside play mode, the blob and growth state are not queried.
        if (Application.isPlaying)
        {
            return base.ToString() + " | " + this.Blob?.ToString() + " | harvestable?" + this.CanHarvest + " | grown?" + this.IsGrown;
        }
        else
        {
            return base.ToString();
        }
    }

    [System.Serializable]
    public struct FarmState
    {
        // count pour faire progresser vers nouveau stade
        // debout dans le sol
        // phase grow
        // phase grown, pret a l'emploi

        // visual and state
        public Sprite visual;

        // val required to evolve from this state to next state
        [Tooltip("Quantité de cycles requis avant évolution / stade suivant")]
        public int requiredCycle;
    }

}
