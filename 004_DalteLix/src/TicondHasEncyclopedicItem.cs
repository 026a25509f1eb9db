/*
 * Condition is met when the encyclopedia contains the single assigned signature. An unassigned
 * signature logs a warning and is unmet.
 */
using System;
using DalteLix.Tico;
using UnityEngine;

[Serializable]
public class TicondHasEncyclopedicItem : Ticond
{
    public SignatureEncyclopedia signature;
    sealed protected override bool EvalSatisfied()
    {
        if (signature == null){
            Debug.LogWarning("no signature given for this condition ?");
            return false;
        }
        return Encyclopedia.Instance.Contains(signature);
    }
}
