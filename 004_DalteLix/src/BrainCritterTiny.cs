using ab.fests.gargantuan.action;
using UnityEngine;

/// <summary>
/// A tiny: a critter of a signature (its job), made by the tiny factory, that the player can
/// select and control. While materialized it is in the facebook, where others find it by job.
/// </summary>
public class BrainCritterTiny : BrainFactoryCandidate, ISelectableControllable, ISelectableInput, iTiniesFacebook
{
    public SignatureTiny signature;

    public override string GetCandidateName() => signature.IdentitySub;

    /// <summary>
    /// Only a playable tiny that is there takes the player's input.
    /// </summary>
    public bool IsSelectable() => IsPlayable && isMaterialized();

    public bool isAbsorb() => false;

    public void onSelected()
    {
        if (isVerbose())
        {
            Debug.Log(getStamp() + " selected", this);
        }
    }

    public void onUnselected()
    {
        if (isVerbose())
        {
            Debug.Log(getStamp() + " unselected", this);
        }
    }

    // pad input: what its input state (controller) takes

    public bool onJoystick(InputJoystickSide side, Vector2 value) => false;

    public bool onTrigger(InputTriggers side, float value) => false;

    public bool onButton(InputButtons type, bool status) => controller.onButton(type, status);

    public bool onDPad(InputDPad type, bool status) => false;

    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        TinyFacebook.sub(this);
    }
}
