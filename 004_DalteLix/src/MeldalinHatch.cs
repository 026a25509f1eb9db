/*
 * Opens a hatch exactly once; nothing in it closes it again. Opening plays an animation trigger
 * and a sound, disables every blocking collider, stores the open flag in a TaveDoor blob and
 * removes the hatch from selection. On materialize a saved open hatch is opened again.
 */
using UnityEngine;
using UnityEngine.Serialization;
using selnelix.save;
using fwp.industries.facebook;

public class MeldalinHatch : MeldalinTouchable, iTiniesSavable, iSaveSignature, iTiniesFacebook
{
    [FormerlySerializedAs("colids")]public Collider2D[] blockers;

    #region save
    TaveDoor save => SaveBlob as TaveDoor;
    #endregion

    public override iTinyBlob createBlob() { return new TaveDoor(this); }

    public bool isOpened() { return save.IsOpen; }

    #region reaction

    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        // A closed save changes nothing, so the blockers stay as authored.
        if(save.IsOpen) this.Open();
    }
    #endregion

    #region interaction 
    public override void StartInteraction(BrainBase brain, string actionUid)
    {
        Open();
    }
    #endregion

    #region logic
    public void Open()
    {
        LaunchAnimation();
        DeactivateBlockers();

        save.Set(true);
        // Once open, the hatch can no longer be selected for interaction.
        SetFindable(false);
    }

    void LaunchAnimation()
    {
        Appearance.SetTrigger("open");
        FmodWrapper.Instance.playGlobalEmitter("hatch_bark_opening");
    }

    void DeactivateBlockers()
    {
        foreach (var blocker in blockers)
        {
            blocker.enabled = false;
        }
    }
    #endregion

    #region debug
    public override string stringify()
    {
        return base.stringify() + stringifyFormatStatus(isOpened(), "opened");
    }
    #endregion
}
