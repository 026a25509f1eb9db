/*
 * Condition is met when every selected gameplay feature is unlocked. One power, one exploration
 * and one village feature can be selected, and each is skipped when set to none.
 */
using System;
using DalteLix.Tico;
using UnityEngine;

[Serializable]
public class TicondHasUnlockFeature: Ticond
{
    public GameplayFeaturePower featPower;
    public GameplayFeatureExplo featExplo;
    public GameplayFeatureVillage featVillage;


    sealed protected override bool EvalSatisfied()
    {
        // Stays true when all three are none, so an empty selection passes.
        bool allSuccess = true;
        if (featPower != GameplayFeaturePower.none){
            // Power features are looked up in the jobs feature set.
            if (!GlobalGameplayFeatures.Instance.featsJobs.isUnlock(featPower)){
                allSuccess = false; 
            }
        }
        if (featExplo != GameplayFeatureExplo.none){
            if (!GlobalGameplayFeatures.Instance.featsExplo.isUnlock(featExplo)){
                allSuccess = false; 
            }
        }

        // Village features come from the village feature registry, not the gameplay one.
        if (featVillage != GameplayFeatureVillage.none){
            if (!GlobalVillageFeatures.Instance.featsVillage.isUnlock(featVillage)){
                allSuccess = false; 
            }
        }
        return allSuccess ;

    }
}
