/*
 * Condition is met when every listed buildable is constructed, or at least one when any is set.
 * The list comes from a leaflet if one is assigned, otherwise from buildables.
 */
using System;
using DalteLix.Tico;
using UnityEngine;

[Serializable]
public class TicondIsBuildableConstructed :Ticond
{
    public LifletSignatures liflet;
    public SignatureBuildable[] buildables;
    public bool any;

    sealed protected override bool EvalSatisfied()
    {
        // The leaflet takes priority; buildables is read only when no leaflet is set.
        DataSignature[] pages = liflet != null ? liflet.Pages : buildables;
        if (pages == null)
            return false; 


        foreach(var page in pages){
            // Pages that are not buildables are skipped in both modes.
            if (page is SignatureBuildable typed){
                bool has = typed.IsConstructed;
                if (any & has ){
                    TiniesAchievements.log("any.constructed:"+typed.Identity);
                    return true; 
                }
                
                if (!any && !has){
                    TiniesAchievements.log("all.constructed.missing:"+typed.Identity);
                    return false;
                }
            }
        }

        // In any mode, no constructed page fails. In all mode, nothing missing passes, and that
        // includes an empty list.
        if (any){
            TiniesAchievements.log("any.constructed?none");
            return false;
        } 


        return true;
    }
}
