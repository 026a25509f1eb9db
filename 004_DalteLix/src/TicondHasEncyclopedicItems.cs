/*
 * Condition is met when the encyclopedia contains every signature, or at least one when OR is set.
 * A null or empty array is unmet in both modes.
 */
using System;
using DalteLix.Tico;
using UnityEngine;

[Serializable]
public class TicondHasEncyclopedicItems : Ticond
{
    public SignatureEncyclopedia[] signatures ;
    public bool OR;


    sealed protected override bool EvalSatisfied()
    {
        if (signatures == null)
            return false;
        if (signatures.Length == 0)
            return false; 
        foreach (var sig in signatures){
            // A null entry fails the whole check as soon as it is reached, even in OR mode. In OR
            // mode, a known entry earlier in the array still returns true first.
            if (sig == null)
                return false ;
            bool has = Encyclopedia.Instance.Contains(sig);
            if (!OR){
                if (!has) return false ;
            }else{
                if (has) return true; 
            }
        }
        if (OR) return false ;//never found any of them
        else
            return true  ; //always found all
    }

    public override string stringify(){
        string s = base.stringify();
        if (!SaveMgr.HasSave)
            s +=" +NOSAVE";
        // Lists each signature with its live known state, for debugging.
        s+= " signatures x" + this.signatures.Length ;
        foreach (var sig in this.signatures){
            s+= "\n" +sig.Identity+ " known?" + Encyclopedia.Instance.Contains(sig);
        }
        return s ;
    }
}
