/*
 * Condition is met once the zopo fetched by uid reports it has been crossed at least once.
 */
using System;
using DalteLix.Tico;
using UnityEngine;


[Serializable]
public class TicondCrossZopo :Ticond
{

    public string zopoUid;
    /// <summary>
    /// Cached after the first successful fetch. A failed fetch is retried on every evaluation.
    /// </summary>
    ZopoTico handle;
    protected override bool EvalSatisfied(){
        if (handle == null)
            handle = ZopoTico.fetch(zopoUid);
        if (handle == null)
            return false;
        return handle.isOnceCrossed();
    }




}
