/*
 * Condition is met when the village lantern count reaches howManyNeeded, or the number of lantern
 * unlock steps when maxed is set.
 */
using System;
using DalteLix.Tico;
using UnityEngine;

[Serializable]
public class TicondLanternCount :Ticond
{
    public int howManyNeeded;
    [Tooltip("override how many to max")] public bool maxed ;

    protected override bool EvalSatisfied(){

        if (!SaveMgr.HasSave)
            return false;
        var count = GlobalVillageFeatures.Instance.lanternCount;
        if (maxed){
            // Overwrites the serialized howManyNeeded on every evaluation, so the replaced value
            // stays in the field afterwards.
            howManyNeeded = GuardianData.getLanternRules().unlockSteps.Length ;
        }
        if (count < howManyNeeded){
            TiniesAchievements.log("lantern not maxed "+count+ " / " + this.howManyNeeded);
            return false;
        }
        return true;
    }




}
