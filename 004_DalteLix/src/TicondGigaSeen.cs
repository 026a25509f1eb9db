/*
 * Condition is met when encyclopedia save data exists for the giga's identity and is marked seen.
 */
using System;
using DalteLix.Tico;

[Serializable]
public class TicondGigaSeen : Ticond
{
    public SignatureGiga giga;
    protected override bool EvalSatisfied(){
        var gigaData = SaveViewEncyclopedia.GetData(giga.Identity);
        return gigaData != null && gigaData.seen;
    }
}
