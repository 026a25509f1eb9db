/*
 * UI-layer condition that counts team tinies whose bounding box overlaps bbox. The comparator must
 * accept that count, and when job is set, at least one overlapping tiny must have that job.
 */
using System;
using DalteLix.Singleton;
using UnityEngine;

[Serializable]
public class TicondPlacement : TicondUiLayer
{
    [TinyStringPicker] public string job;
    public NumberComparator quantity ;

    public BoundingBoxBounds bbox;

    int _lastCount;
    protected override bool EvalSatisfied(){
        bool hasJob = false ;
        int matchCount =0;
        foreach (var tiny in DalteLix.Singleton.Singleton<TinyTeam>.instance){
            if (this.bbox.overlaps(tiny.bbox)){ //cant have scale on bboxes ?
                // An empty job string skips the job check entirely.
                if (job.Length >0){
                    if (tiny.signature.isJob(this.job)){
                        hasJob = true;
                    }
                }
                // Every overlapping tiny counts, whatever its job. Example: 3 overlapping tinies
                // with one cook, and job "cook", give count 3 and hasJob true.
                matchCount++;
            }
        }
        // Kept so ToString can append the last count.
        this._lastCount = matchCount;

        if (job.Length > 0 && !hasJob){
            return false ;
        }

        if (!quantity.Compare(matchCount))
            return false ;

        return true ;
    }

    public override Vector2 getUiAlignPosition(){
        // UI elements align on the world position of the bbox transform.
        return bbox.transform.position ;
    }


    public override string ToString(){
        return base.ToString() + " x"+this._lastCount;
    }




}
