/*
 * Runs the credits: opening starts a scrolling animation with its own music, and the overlay
 * closes itself when the animator reaches its ended state or the player skips. Before opening it
 * reveals the screen through the fader, forces the circle transition visible and writes a pending
 * save. The opening then waits for the fader to finish. Closing stops the music and, if
 * setTravelHome was called, loads the home screen.
 */
using System.Collections;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using FMODUnity;
using DalteLix.Fader;
using DalteLix.Singleton;
using UnityEngine;

public class OverlayCredits : OverlaySkippable
{
    private bool _home;

    public StudioEventEmitter bgm_emitter;

    [SerializeField]
    private Animator animat;
    const string anim_ended = "ended";

    public override bool isAbsorb()
    {
        return true;
    }

    public void setTravelHome()
    {
        _home = true;
    }
    protected override void screenSetupDebug()
    {
        base.screenSetupDebug();
        animat.SetFloat("speed", 20);
    }

    /// <summary>
    /// Hands the skippable base two seconds in a debug context and ten otherwise.
    /// </summary>
    protected override float GetNoInputTime()
    {
        if (this.isDebugContext())
            return 2;
        return 10; // 10 seconds
    }
    protected override void reactBeforeOpening()
    {
        base.reactBeforeOpening();

        Fader.instance.RevealScreen(false);
        CircleFadeTransition.instance.forceVisible();

        // Writes the save instantly, and only when it is dirty, before the animation and music
        // start.
        if (SaveMgr.SaveActive.IsDirty == true)
            SaveMgr.saveInstant();
    }
    
    protected override void reactAfterOpening()
    {
        base.reactAfterOpening();

        animat.SetBool("run", true);
        FmodWrapper.Instance.SetupSilence();
        FmodWrapper.Instance.playSpecificEmitter(bgm_emitter, "");
    }

    protected override IEnumerator execOpening()
    {
        yield return base.execOpening();
        yield return new WaitUntil(() => Fader.instance.IsFading == false);
    }

    protected override void updateVisible()
    {
        base.updateVisible();

        // Checked on animator layer 0 at each visible update, so a state named ended must exist on
        // that layer for the credits to close without a skip.
        if (animat.GetCurrentAnimatorStateInfo(0).IsName(anim_ended))
        {
            Debug.Log("scrolling ended !");
            close();
        }
    }

    protected override void solveSkipped()
    {
        base.solveSkipped();
        Debug.LogWarning("skipped credits !");
        close();
    }
    protected override void reactAfterClosing()
    {
        base.reactAfterClosing();
        if ( bgm_emitter != null)
        {
            FmodWrapper.Instance.stopSpecificEmitter(bgm_emitter, "");
        }
        if (_home == true)
        {
            Terbosity.flow("credits", "now going home screen");
            ScreenHomeMenu.callHomeScreen().Forget();
        }
    }
}
