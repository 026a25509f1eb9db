/*
 * Condition is met when the post office fetched by uid holds the given postcard. An unknown post
 * office logs an error and is unmet.
 */
using System;
using DalteLix.Tico;
using UnityEngine;

[Serializable]
public class TicondPostcard :Ticond
{
    public string postOfficeUid, postcardUid;
    protected override bool EvalSatisfied(){
        var PO = PostOffice.fetchMiomePost(postOfficeUid);
        if (PO == null){
            Debug.LogError("no PO # "+this.postOfficeUid);
            return false ;
        }
        return PO.hasPostcard(postcardUid);
    }




}
