/*
 * Compares the lantern threshold count from the event save with the buildings needed for the
 * current lantern step in the guardian lantern rules. Both values are cached for the fraction
 * visual and the debug text.
 */
using System;
using DalteLix.Tico;
using UnityEngine;
using static TicondUIHelp;

[Serializable]
public class TicondLanternAvailability : TicondVisual
{
    public DataLanternUnlocks UnlockRules =>GuardianData.getLanternRules();
    uint LanternStep =>GlobalVillageFeatures.Instance.lanternCount;
    uint CurrentCount => SaveViewEvents.LanternThresholdCount;
    uint CurrentNeeded {
        get{
            DataLanternUnlocks rules = UnlockRules;
            var steps = rules.unlockSteps ;
            // With no steps defined, the requirement is 99.
            if (steps.Length == 0)
                return 99 ;
            // The step index is clamped to the last step, e.g. lanternCount 5 with 3 steps reads
            // steps[2].
            int id = (int)Mathf.Min(LanternStep,steps.Length - 1);
            return steps[id].numBuildingsToUnlockStep ;
        }
    }

    /// <summary>
    /// Set only by EvalSatisfied, so the visual and stringify show the last evaluated values.
    /// </summary>
    int buffCount;
    int buffRequired;
    protected override bool EvalSatisfied()
    {
        this.buffRequired = (int) CurrentNeeded;
        this.buffCount = (int) CurrentCount;
        return buffCount >= buffRequired ;
    }
    protected override Transform BuildVisual(TicondVisualBuilder builder)
    {
        return builder.Init().SetSize(DEFAULT_VISUAL_SIZE).AddFrame()
        .AddFraction(buffCount,buffRequired)
        .Get();
    }
    public override string stringify(){
        return base.stringify()
            + " required?" + buffRequired.ToString()
            + " count?" + buffCount.ToString() ;    
    }
    

}
