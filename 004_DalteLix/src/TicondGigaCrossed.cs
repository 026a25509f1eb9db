/*
 * Condition is met when the encyclopedia contains the giga signature.
 */
using System;
using DalteLix.Tico;
using UnityEngine;

[Serializable]
public class TicondGigaCrossed : Ticond
{
    public SignatureGiga giga ;

    protected override bool EvalSatisfied(){
        return Encyclopedia.Instance.Contains(giga);
    }

    public override string stringify(){
        // Null-conditional, so an unassigned giga prints "-none-" instead of failing.
        return base.stringify() + "\ngiga:"+(giga?.ToString() ?? "-none-");
    }
}
