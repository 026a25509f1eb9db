/*
 * An artefact signature that warns on validation when it lists itself among its unlock
 * dependencies. It also offers a static lookup that extracts an artefact object by uid from the
 * artefact factory.
 */
using fwp.industries;
using selnelix.save;
using UnityEngine;


[CreateAssetMenu(menuName = "Merlies/Signatures/artefact", order = 1)]
public class SignatureArtefact : SignatureEncyclopedia
{
    protected override void reactValidate(bool force = false)
    {
        base.reactValidate(force);
        if (this.hasDependency(this))
        {
            Debug.LogWarning("can't point to itself ; nonsense & stack overflow");
        }
    }
    /// <summary>
    /// The artefact factory hands back an iTiniesFactoryObject.
    /// </summary>
    public static iTiniesFactoryObject extract(string uid)
    {
        return FactoriesMgr.getFactory<FactoryArtefact>().extract(uid);
    }
}
