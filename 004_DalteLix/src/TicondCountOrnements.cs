/*
 * Condition is met when the village moods save counts at least needQuantity ornaments. A missing
 * moods instance or save is unmet.
 */
using System;
using DalteLix.Tico;
using UnityEngine;

[Serializable]
public class TicondCountOrnements :Ticond
{
    public int needQuantity;
    
    protected override bool EvalSatisfied(){
        // Checked before Save is read, so the condition can run before the moods instance exists.
        if (VillageMoods.Instance == null)
            return false;
        VillageMoods.VillageMoodsSaveData save = VillageMoods.Instance.Save;
        if (save == null)
            return false;

        return save.CountOrnements() >= needQuantity; 
    }
}
