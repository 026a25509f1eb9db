/*
 * Base class for care activities that run a minigame. MakeAvailable hands resetAfterWin to the
 * minigame, and Activation subscribes to its launch, win and stop events before launching it; with
 * no minigame it goes straight to the cooldown. A win reports success and starts a cooldown that
 * keeps isSleeping true until the trigger is made findable again. A stop waits for the end of the
 * frame, removes the handlers, re-enables the trigger unless sleeping, and calls OnActivityStop.
 * Handlers added by Activation are removed only through this stop path.
 */
using System.Collections;
using UnityEngine;

public abstract class CareActivityAnimated : VillageCareActivity
{
    [Header("CareAnimated Common")]
    [Tooltip("Reference to the logic of the Activity")]
    [SerializeField]
    protected OisterMinigameVillage minigame;

    [Tooltip("Timer before the reActivation of this Activity")]
    [SerializeField]
    protected float resetAfterWin = 5f;

    [Tooltip("Indique si ce Care est en attente de reset")]
    protected bool isSleeping=false;

    [Tooltip("Determines whether this Care's availability is managed by a CareEvent rather than ShowManager.")]
    [SerializeField]
    private bool isManagedbyCareEvent = false;

    public OisterMinigameVillage Minigame => minigame;
    /// <summary>
    /// This is null whenever the assigned minigame is not an OisterMinigameVillageQte, because of
    /// the as-cast.
    /// </summary>
    protected OisterMinigameVillageQte minigame_qte => minigame as OisterMinigameVillageQte;

    public bool IsManagedbyCareEvent => isManagedbyCareEvent;

    protected override void setupLate()
    {
        base.setupLate();
    }

    public override void MakeAvailable()
    {
        base.MakeAvailable();
        // The cooldown length is passed on here, and the call is skipped when no minigame is
        // assigned.
        minigame?.InitializeMiniGame(resetAfterWin);
    }

   

    public override void Activation()
    {
        base.Activation();

        if (minigame != null)
        {
            SubToMinigameEvents();
            minigame.LaunchGame();
        }
        else
            StartCoroutine(ResetRoutine());
    }


    public override bool UnFreeze()
    {
        // The result is isVillageActive whatever base reports; the animation is only reinitialized
        // when base says it actually unfroze.
        if (base.UnFreeze())
        {
            minigame?.ReinitializeAnimation();
        }

        return isVillageActive;
    }

    protected virtual void SubToMinigameEvents()
    {
        minigame.onGameLaunch += OnGameLaunch;
        minigame.onGameWon += OnGameWon;
        minigame.onGameStop += OnGameStop;
    }

    protected virtual void UnsubToMinigameEvents()
    {
        minigame.onGameLaunch -= OnGameLaunch;
        minigame.onGameWon -= OnGameWon;
        minigame.onGameStop -= OnGameStop;
    }

    protected virtual void OnGameLaunch()
    {
    }

    protected virtual void OnGameWon()
    {
        OnActivitySuccess();        
        // The trigger stays unfindable until ResetRoutine finishes, so a won activity cannot be
        // retriggered during the cooldown.
        StartCoroutine(ResetRoutine());
    }

    public override void OnActivitySuccess()
    {
        base.OnActivitySuccess();
    }

    protected virtual void OnGameStop()
    {
        // A coroutine needs an active GameObject, so the stop handling only runs while this one is
        // active; otherwise the handlers are removed at once.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(OnGameStop_routine());
        }
        else
        {
            UnsubToMinigameEvents();
        }
    }

    IEnumerator OnGameStop_routine()
    {
        yield return new WaitForEndOfFrame();
        // Unsubscribing and the stop handling are deferred to the end of the frame in which the
        // stop was raised.
        UnsubToMinigameEvents();

        // After a win ResetRoutine already re-enables the trigger when the cooldown ends, so it is
        // skipped here while sleeping.
        if (!isSleeping)
        {
            trigger?.SetFindable(true);   
        }

        OnActivityStop();

    }


    public override void OnActivityStop()
    {
        base.OnActivityStop();       
    }

    protected virtual IEnumerator ResetRoutine()
    {
        // With the default resetAfterWin of 5, isSleeping stays true for 5 seconds before the
        // trigger is made findable.
        isSleeping = true;
        yield return new WaitForSeconds(resetAfterWin);
        isSleeping = false;

        trigger?.SetFindable(true);
    }

    public override string stringify()
    {
        return base.stringify() +
            "\nresetAfterWin cooldown " + resetAfterWin +
            "\nisSleeping? " + isSleeping;
    }
}
