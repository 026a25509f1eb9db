/*
 * Condition is met when the encyclopedia save view marks the signature as unlocked. It is unmet
 * before the encyclopedia exists.
 */
using System;
using DalteLix.Tico;
using UnityEngine;


[Serializable]
public class TicondEncycloUnlock :Ticond
{
   public SignatureEncyclopedia signature;
    protected override bool EvalSatisfied(){
        if (Encyclopedia.Instance == null)
            return false;
        return SaveViewEncyclopedia.IsUnlocked(signature);
    }




}
