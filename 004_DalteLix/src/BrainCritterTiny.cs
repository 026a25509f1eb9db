using ab.fests.gargantuan.action;
using UnityEngine;

/// <summary>
/// A tiny: a critter of a signature (its job), made by the tiny factory, that the player can
/// select and control. While materialized it is in the facebook, where others find it by job.
/// </summary>
public class BrainCritterTiny : BrainFactoryCandidate, ISelectableControllable, iTiniesFacebook
{
    public SignatureTiny signature;

    public override string GetCandidateName() => signature.IdentitySub;

    /// <summary>
    /// Only a playable tiny that is there takes the player's input.
    /// </summary>
    public override bool IsSelectable() => IsPlayable && isMaterialized();

    public override void onSelected()
    {
        if (isVerbose())
        {
            Debug.Log(getStamp() + " selected", this);
        }
    }

    public override void onUnselected()
    {
        if (isVerbose())
        {
            Debug.Log(getStamp() + " unselected", this);
        }
    }

    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        TinyFacebook.sub(this);
    }
}
