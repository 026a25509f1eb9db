/*
 * Visual condition over a set of encyclopedia signatures, met when all of them, or any one with
 * OR, are in the encyclopedia. Its visual shows an icon with summed collected quantity against
 * summed unlock quantity.
 */
using System;
using DalteLix.Tico;
using UnityEngine;
using static TicondUIHelp;
[Serializable]
public class TicondHasCollectedItems :TicondVisual
{

    // check if youve collected a group of signatures
    public SignatureEncyclopedia[] signatures ;
    /// <summary>
    /// Switches from requiring every signature to requiring at least one.
    /// </summary>
    public bool OR;


    // visual 
    public string iconName ;


    /// <summary>
    /// Filled only by Count, which runs when the visual is built, not during evaluation.
    /// </summary>
    int currQuantity;
    int needQuantity;



    protected override Transform BuildVisual(TicondVisualBuilder builder)
    {
        Count();
        return builder.Init().SetSize(Vector2.one).AddIcon(iconName).
        AddCollectableFraction(currQuantity,needQuantity).
        Get();
    }

    sealed protected override bool EvalSatisfied(){
        foreach (var sig in this.signatures){
            bool has = Encyclopedia.Instance.Contains(sig);
            if (!OR){
                if (!has) return false ;
            }else{
                if (has) return true; 
            }
        }
        // Reached only when no early return fired, so an empty array fails in OR mode and passes
        // otherwise.
        if (OR) return false ;//never found any of them
        else
            return true  ; //always found all
    }
    void Count(){
        currQuantity = 0;
        needQuantity = 0;
        for (int i = 0; i < signatures.Length; i++)
        {
            var data = SaveViewEncyclopedia.GetData(signatures[i].Identity);
            // Missing save data counts as 0. Example: quantities 2 and none against unlock
            // quantities 3 and 1 give a 2/4 display.
            currQuantity += data == null ? 0: data.quantity ;
            needQuantity += signatures[i].UnlockQuantity;
        }
    }

    

}
