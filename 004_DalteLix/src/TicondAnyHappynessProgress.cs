/*
 * Condition is met when the happiness data in the runtime save shows a bar value above zero. A
 * missing happiness blob, or a bar at or below zero, is unmet, and each case is logged.
 */
using System;
using DalteLix.Tico;
using UnityEngine;


[Serializable]
public class TicondAnyHappynessProgress :Ticond
{
    protected override bool EvalSatisfied(){
        VillageHappiness.HappinessSaveData happy = SaveMgr.SaveRuntime.getBlob<VillageHappiness.HappinessSaveData>();
        if (happy == null){
            TiniesAchievements.log("happy:-none-");
            return false;
        }
        TiniesAchievements.log("happy.progress"
            + " | bar:" + happy.currentHappinessBar.ToString()
            + " | lvl:" + happy.currentHappinessLvl.ToString());

        // Only the bar is tested and the logged level plays no part, so level 3 with a bar of 0 is
        // still unmet.
        if (happy.currentHappinessBar <= 0){
            TiniesAchievements.log("happy.progress.bar ? 0");
            return false;
        }
        return true;
    }
}
