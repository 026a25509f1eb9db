/*
 * Condition is met when the event save counts at least requiredCount landlords with a building.
 * The count is cached for the fraction visual and the debug text.
 */
using System;
using DalteLix.Tico;
using UnityEngine;
using static TicondUIHelp;

[Serializable]
public class TicondLordBuildingCount : TicondVisual
{
    public int requiredCount;
    /// <summary>
    /// Updated only by EvalSatisfied, so the visual and the debug text show the last evaluated
    /// count.
    /// </summary>
    uint buffCount ;
    protected override bool EvalSatisfied(){
        this.buffCount = SaveViewEvents.CountLandlordsWithBuilding();
        return this.buffCount >= requiredCount;
    }
   protected override Transform BuildVisual(TicondVisualBuilder builder)
    {
        return builder.Init().SetSize(DEFAULT_VISUAL_SIZE).AddFrame()
        .AddFraction((int)buffCount,requiredCount)
        .Get();
    }
    public override string stringify(){
        return base.stringify()
            + " required?" + requiredCount.ToString()
            + " count?" + buffCount.ToString() ;    
    }
}
