/*
 * Counts colorable buildings in the encyclopedia and how many of them have a saved tint. It then
 * compares the colored count to a fixed quantity, or to the total when all buildings are required.
 */
using System;
using System.Linq;
using DalteLix.Tico;
using UnityEngine;

[Serializable]
public class TicondCountColoredBuildings : Ticond
{
    public int needQuantity;

    /// <summary>
    /// When true, needQuantity is ignored and every colorable building must be tinted.
    /// </summary>
    public bool allBuildings;

    protected override bool EvalSatisfied(){
        int totalBuildingCount = 0;
        int coloredCount = 0;
        var pages = Encyclopedia.Instance.GetPagesOfMetaType(MetaType.building);

        //1. build list
        foreach(var page in pages){
            var sig = page.Signature as SignatureBuilding;
            if (sig == null)
                continue;
            if (!sig.HasColors)
                continue;
            // Only signatures with colors count toward the total, so buildings that cannot be
            // colored never block the "all" target.
            totalBuildingCount++;

            var save = SaveViewEncyclopedia.getBuildableBlob(sig);
            // A tint of 0 is treated as no saved color.
            if (save.tint !=0){//has color save
                coloredCount ++ ;
            }
        }

 
        //2.check
        int target = allBuildings ? totalBuildingCount: needQuantity;
        TiniesAchievements.log("buildables x"+pages.Count().ToString()
            + " | buildings x"+totalBuildingCount.ToString()
            + " | colored ? "+coloredCount.ToString() + " / "+ target.ToString());
        // Example: 3 colored out of 5 fails with allBuildings but passes with needQuantity 2. With
        // allBuildings and no colorable buildings, the target is 0 and the check passes.
        return coloredCount >= target ;
    }

    


}
