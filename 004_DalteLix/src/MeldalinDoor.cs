/*
 * Drives a two-state door whose open flag lives in a TaveDoor blob, seeded from openByDefault when
 * the blob is created. On materialize the saved state is replayed, and interaction toggles it.
 * Open and Close keep the animator bool, the door sound, the blocking colliders and the saved flag
 * in step.
 */
using UnityEngine;
using selnelix.save;
using fwp.industries.facebook;

public class MeldalinDoor : MeldalinTouchable, iTiniesSavable, iSaveSignature, iTiniesFacebook
{
    public bool openByDefault;
    public Collider2D[] blockers;
    #region debug
    protected override bool isVerbose() {return base.isVerbose() || Terbosity.IsToggled(TerbositySection.interactor);}
    #endregion
    #region save
    TaveDoor save => SaveBlob as TaveDoor;
    #endregion

    public override iTinyBlob createBlob() 
    {
        TaveDoor tSave = new TaveDoor(this);
        tSave.Set(openByDefault);
        return tSave;
    }
    
    #region reaction

    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        // Applied in both directions, so the blockers and animator match the save whatever the
        // scene was authored with.
        if(save.IsOpen) this.Open();
        else this.Close();
    }
    #endregion

    #region interaction 
    public override void StartInteraction(BrainBase brain, string actionUid)
    {
        Toggle();
    }
    #endregion

    #region logic

    public void Toggle()
    {
        if(save.IsOpen) this.Close(); 
        else this.Open();
    }

    public void Toggle(bool open)
    {
        // Asking for the current state does nothing, so no animation or sound is replayed.
        if(open == save.IsOpen) return;
        if(open) this.Open(); 
        else this.Close();
    }

    void Open()
    {
        LaunchAnimation(true);
        SetBlockersActive(false);
        save.Set(true);
    }

    void Close()
    {
        LaunchAnimation(false);
        SetBlockersActive(true);
        save.Set(false);
    }

    void LaunchAnimation(bool open)
    {
        Appearance.SetBool("open", open);
        if (open) FmodWrapper.Instance.playSpecificEmitter(getLocalEmitterContains("DoorOpen"), "");
        else FmodWrapper.Instance.playSpecificEmitter(getLocalEmitterContains("DoorClose"), "");
    }

    void SetBlockersActive(bool value)
    {
        // Blockers are enabled while the door is closed and disabled while it is open.
        foreach (var blocker in blockers)
        {
            blocker.enabled = value;
        }
    }
    #endregion
}
