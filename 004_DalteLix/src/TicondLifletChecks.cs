/*
 * Condition is met when every encyclopedia page of the leaflet is known with foundAll, or at least
 * one is known without it. A missing leaflet or one without pages is unmet.
 */
using System;
using DalteLix.Tico;
using UnityEngine;

[Serializable]
public class TicondLifletChecks : Ticond
{

    public LifletSignatures liflet;
    public bool foundAll;


    protected override bool EvalSatisfied(){
        if (liflet == null)
            return false; 
        if (!liflet.HasPages)
            return false ;

        foreach(var page in liflet.Pages){
            // Pages that are not encyclopedia signatures are skipped.
            if (page is SignatureEncyclopedia typed){
                bool has = Encyclopedia.Instance.Contains(typed);
                if (foundAll && !has){
                    TiniesAchievements.log("liflet.all? missing:"+typed.Identity);
                    return false;
                }
                 if (!foundAll & has){
                    return true;
                }
            }
        }

        // Without foundAll, no known page fails; with foundAll, nothing missing passes.
        if (!foundAll){
            TiniesAchievements.log("liflet.any? none");
            return false;
        }
        return true;
    }





}
