/*
 * Portable signature that sets new assets to the portable meta and asks BrainPortableManager for
 * the factory type.
 */
using System;
using UnityEngine;

[CreateAssetMenu(menuName = "Merlies/Signatures/portable", order = 1)]
public class SignaturePortable : SignatureFactory
{
    private void Reset()
    {
        identity.meta = MetaType.portable;
    }

    public override Type getFactoryType()
    {
        return BrainPortableManager.instance.GetFactoryType();
    }
}
