/*
 * Condition is met when each listed building signature has a materialized building with a matching
 * signature in the building group. It works only while the village is focused.
 */
using System;
using DalteLix.Tico;
using UnityEngine;

[Serializable]
public class TicondIsBuildingConstructed : Ticond
{
    public SignatureBuilding[] signatures;

    sealed protected override bool EvalSatisfied()
    {
        // Outside the village it logs an error and counts as met rather than blocking.
        if (!MiomesStreamer.isVillageFocused()){
            Debug.LogError("can't use this ticond outside of village ; need specific implem");
            return true ;
        }
        var buildings = TinyFacebook.getGroup<OisterBuilding>();
        // No buildings at all is unmet, even when signatures is empty.
        if (buildings.Count <=0 ){
            Debug.LogWarning("invalid : no building constructed ?");
            return false ;
        }
                
        foreach (var sig in signatures){
            bool foundMat = false ;
            foreach(var building in buildings){
                // Buildings that are not materialized are ignored, so only materialized ones count
                // toward a match.
                if (building.isMaterialized()){ //encycloexplorer needs looping
                    if (building.BuildingSignature.compare(sig)){//sig == givenSig
                        foundMat = true ;
                    }
                }
            }
            // A single signature with no materialized match fails the whole condition.
            if (!foundMat){
                return false ;
            }
        }
        return true;
    }


}
