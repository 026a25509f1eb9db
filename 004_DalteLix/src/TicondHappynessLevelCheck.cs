/*
 * Checks village happiness from the active save, but only once the village care feature is
 * unlocked. Without thresholds, any bar progress passes; with thresholds, the current level must
 * reach the thresholds' level quantity.
 */
using System;
using DalteLix.Tico;
using UnityEngine;

[Serializable]
public class TicondHappynessLevelCheck : Ticond
{
    public HappinessLevelThresholds happyThresholds;


    int TargetLevel{
        get{
            if (happyThresholds == null)
                return 6 ;
            return happyThresholds.GetHappinessLevelQuantity();
        }
    }

    protected override bool EvalSatisfied(){
        // Without a save there is no happiness blob to read, so the condition is unmet.
        if (!SaveMgr.HasSave)
            return false;
        // Care must be unlocked first; until then the happiness data is not examined and the
        // result is unmet.
        if (!GlobalVillageFeatures.Instance.featsVillage.isUnlock(GameplayFeatureVillage.villageCare)){
            TiniesAchievements.log("care: no care yet, can't check");
            return false;
        }
        var save = SaveMgr.SaveActive.getBlob<VillageHappiness.HappinessSaveData>();
        if (save == null){
            TiniesAchievements.log("care: no save blob for happyness");
            return false;
        }

        if (happyThresholds== null){
            // With no thresholds assigned, only bar progress is tested, the same rule used by the
            // any-progress condition.
            if (save.currentHappinessBar <= 0){
                TiniesAchievements.log("care.happy.any progress ? none");
                return false;
            }
        }else{
            // Example: thresholds reporting 4 levels pass at currentHappinessLvl 4 or more and
            // fail at 3.
            if (save.currentHappinessLvl < TargetLevel){
                TiniesAchievements.log("care.happy.not enought | current level:"+save.currentHappinessLvl + " | target level:" + TargetLevel);
                return false;
            }
        }

        return true ;
    }
}
