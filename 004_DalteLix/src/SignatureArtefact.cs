using fwp.industries;
using selnelix.save;
using UnityEngine;


[CreateAssetMenu(menuName = "Merlies/Signatures/artefact", order = 1)]
public class SignatureArtefact : SignatureEncyclopedia
{
    protected override void reactValidate(bool force = false)
    {
        base.reactValidate(force);
        // A self reference is only warned about here. doUnlockDependencies also skips it.
        if (this.hasDependency(this))
        {
            Debug.LogWarning("can't point to itself ; nonsense & stack overflow");
        }
    }
    /// <summary>
    /// The factory result is cast to iTiniesFactoryObject.
    /// </summary>
    public static iTiniesFactoryObject extract(string uid)
    {
        return (iTiniesFactoryObject)FactoriesMgr.getFactory<FactoryArtefact>().extract(uid);
    }
}
