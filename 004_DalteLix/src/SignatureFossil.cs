using System;
using System.Linq;
using fwp.industries;
using UnityEngine;

// BUILDABLE


[CreateAssetMenu(menuName = "Merlies/Signatures/fossil", order = 1)]
public class SignatureFossil : SignatureBuildable
{
    
    [Header("fossil")]
    public SignatureTiny jobPower; // merlie a utiliser comme visuel pour le pretaire fossil
    public GameplayFeaturePower power; // knew unlock achievement. also used to extract buildable

    /// <summary>
    /// Primed only when the fossil identity is found but its power is not yet unlocked.
    /// </summary>
    public bool isPrimedForUnlock()
    {
        bool isUnlocked = GlobalGameplayFeatures.Instance.featsJobs.isUnlock(this.power);
        bool isFind = Encyclopedia.Instance.Contains(this.Identity);
        if (!isUnlocked && isFind) return true;
        return false;
    }
    
    /// <summary>
    /// Looks up by the signature itself, while isPrimedForUnlock looks up by Identity.
    /// </summary>
    public bool HasFossilToUnlockPower { get { return Encyclopedia.Instance.Contains(this); } }
}
