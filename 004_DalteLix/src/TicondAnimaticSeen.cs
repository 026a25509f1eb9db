/*
 * Condition is met once the assigned animatic reports it has been played. An unassigned animatic
 * is unmet.
 */
using System;
using DalteLix.Tico;
using UnityEngine;


[Serializable]
public class TicondAnimaticSeen :Ticond
{

    public DataAnimatic animatic;

    protected override bool EvalSatisfied(){
        if (animatic == null)
            return false;
        return animatic.IsPlayed;
    }




}
