/*
 * Random-pool signature whose variants are extracted through FactoryScafold, using the base class
 * sub paths.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Merlies/Signatures/scafold", order = 1)]
public class SignatureScafold : SignatureRandomPool
{
    public override IFactoryRandomPoolObject extractRandom()
    {
        return FactoryScafold.get().extract(getSubPathForRandomVariant());
    }

    public override IFactoryRandomPoolObject extractSpecific(int index)
    {
        return FactoryScafold.get().extract(getSubPathForVariant(index));
    }

    
    
}
