/*
 * Condition is met when the dialog manager reports the dialog with dialogUid as played.
 */
using System;
using DalteLix.Tico;
using UnityEngine;

[Serializable]
public class TicondDialog :Ticond
{

    public string dialogUid;
    protected override bool EvalSatisfied(){
        // Only in the editor does a missing uid count as met, so it does not block; outside the
        // editor an empty uid is passed to the manager.
        if (Application.isEditor){
            if (String.IsNullOrEmpty(this.dialogUid)){
                Debug.LogWarning("[ticond] CANT : no dialogUID, null/empty");
                return true ;
            }
        }
        // A missing dialog manager also counts as met, with a warning.
        if (TiniesDialogMgr.Instance == null){
            Debug.LogWarning("[ticond] CANT : dialog mgr null");
            return true ;
        }
        return TiniesDialogMgr.Instance.isDialogPlayed(this.dialogUid);
    }




}
