/*
 * Checks encyclopedia pages from a leaflet, or from a book when no leaflet is set, against what
 * the encyclopedia contains, in "any" or "all" mode.
 */
using System;
using DalteLix.Tico;
using UnityEngine;

[Serializable]
public class TicondBookChecks : Ticond
{

    public LifletSignatures liflet;
    public BookEncyclopedia book ;


    /// <summary>
    /// When true, one known page satisfies the condition; when false, every encyclopedia page must
    /// be known.
    /// </summary>
    public bool any;



    protected override bool EvalSatisfied(){
        DataSignature[] pages = null;
        // The leaflet wins when both sources are assigned.
        if (liflet!= null){
            pages = liflet.Pages ;
        }else if (book !=null){
            pages = book.Pages;
        }

        if (pages == null){
            TiniesAchievements.log("checks:not setup");
            return false;
        }


        foreach(var page in pages){
            // Pages that are not encyclopedia signatures are skipped, so they neither satisfy
            // "any" nor break "all".
            if (page is SignatureEncyclopedia typed){
                bool has = Encyclopedia.Instance.Contains(typed);
                if (any & has ){
                    TiniesAchievements.log("checks.any.has: "+typed.Identity);
                    return true; 
                }
                
                if (!any && !has){
                    TiniesAchievements.log("checks.all.missing: "+typed.Identity);
                    return false;
                }
            }
        }

        // Reaching here in "any" mode means no known page was found. In "all" mode it means
        // nothing was missing, and an empty page list also passes.
        if (any){
            TiniesAchievements.log("check.any:none");
            return false;
        }
        return true;
    }

}
