/*
 * A factory signature whose getFactoryType returns null.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Merlies/Signatures/gadget", order = 1)]
public class SignatureGadget : SignatureFactory
{
    public override System.Type getFactoryType()
    {
        return null;
    }
}
