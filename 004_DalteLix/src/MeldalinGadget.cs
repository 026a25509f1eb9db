using System;
using UnityEngine;
using fwp.industries;
using fwp.industries.facebook;

/// <summary>
/// this was used for the tuto gadget with palendre.
/// we supposed all the gadgets can be picked up only by 1 creature,
/// with a dialog activator (COINCIDE) and an empty condition.
/// 
/// --> the gadgets are integrated into dedicated jobjects, it simplifies all !!
/// </summary>
[Obsolete("no more gadget")]
public class MeldalinGadget : MeldalinPickable, iTiniesFactoryObject
{

    #region iTiniesFactory

    public System.Type factoGetType()
    {
        // Returns null when the signature is not a SignatureFactory.
        SignatureFactory factoSignature = signature as SignatureFactory;
        return  factoSignature?.getFactoryType()  ;// we lost cast type v.v
    }
    public string GetCandidateName()
    {
        return signature.IdentitySub;
    }

    /// <summary>
    /// There is no per-instance data. mergeSerialData ignores what it receives.
    /// </summary>
    public object generateSerialData()
    {
        return null;
    }

    public void mergeSerialData(object data)
    {
    }


    #endregion
}
