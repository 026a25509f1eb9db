/*
 * Condition is met when the giga population count from the event save reaches requiredCount. The
 * last count is cached for the tinies fraction visual and the debug text.
 */
using System;
using DalteLix.Tico;
using UnityEngine;
using static TicondUIHelp;

[Serializable]
public class TicondPopulationCount :TicondVisual
{
    public int requiredCount;
    int lastCount;

    protected override bool EvalSatisfied(){
        this.lastCount = Count();
        return this.lastCount >= requiredCount;
    }

    protected override Transform BuildVisual(TicondVisualBuilder builder)
    {
        ;
        return builder.Init().SetSize(Vector2.one)
        .AddTiniesFraction(this.lastCount,requiredCount)
        .Get();
    }



    int Count(){
        // The unsigned count is cast to int for comparison and display.
        return (int)SaveViewEvents.CountPopulationGiga();
    }

    public override string stringify(){
        var result = base.stringify();
        // Outside play mode only the base text is returned, since lastCount holds no live value
        // there.
        if (!Application.isPlaying)
            return result ;
        result += " required:"+ requiredCount.ToString() ;
        result += " last:"+ this.lastCount.ToString() ;
        return result;
    }

}
