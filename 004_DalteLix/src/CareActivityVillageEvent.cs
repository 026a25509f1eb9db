/*
 * Base class for scripted village events that run as sequences instead of through a trigger.
 * MakeAvailable replaces the inherited version: unless lockEvent is set, it shows the visuals,
 * marks the event running and starts the event music. CallEventEnd marks the event ended, stops
 * the music, raises OnEventStop and asks the ShowManager to stop it. Desactivation does nothing
 * here. Protected helpers confine the camera, fade the screen and temporarily change the
 * construction feature's lock.
 */
using System;
using Cysharp.Threading.Tasks;
using DalteLix.Singleton;
using UnityEngine;

public abstract class CareActivityVillageEvent : CareActivityEvent
{
    [Header("Village Event Common")]
    [SerializeField]
    protected bool lockEvent;
    /// <summary>
    /// Records that this event changed the construction lock, so UnlockVillageFeature only reverts
    /// a change this event made.
    /// </summary>
    bool doLockFeature = false;

    [Tooltip("Use this to confine the player in an area")]
    [SerializeField]
    protected TicoutSetVCamActive ticoutSetVcam;
    [SerializeField]
    protected TicoutSetVCamActive ticoutSetEndVcam;


    [SerializeField]
    private bool isSetup = false;
    [SerializeField]
    private bool isRunning = false;
    [SerializeField]
    private bool hasEnded = false;

    public Action OnEventStop;

    protected CareActivitiesFreezeManager freezeManager => CareActivitiesFreezeManager.Instance;

    public bool IsSetup
    {
        get => isSetup;
        protected set => isSetup = value;
    }

    public bool IsRunning
    {
        get => isRunning;
        protected set => isRunning = value;
    }

    public bool HasEnded
    {
        get => hasEnded;
        protected set => hasEnded = value;
    }

    protected override void setupInternalEarly()
    {
        if (HardLock) return;
        base.setupInternalEarly();

        activityType = "VillageEvent_";
        fwp.industries.facebook.TinyFacebook.sub(this);
    }

    public override void MakeAvailable()
    {
        // Base MakeAvailable is not called, so the minigame initialization and help, play and
        // quest registration do not happen for village events.
        if (lockEvent) return;

        ShowVisuals(true);

        IsRunning = true;
        StartVillageEventMusic();
    }

    public override void MakeUnavailable()
    {
        base.MakeUnavailable();
        // Also deactivates the GameObject, reversing the activation done by
        // TryToMakeAvailableThisEvent.
        gameObject.SetActive(false);
    }

    void LockVillageFeature()
    {
        // Acts only when construction reports unlocked; then it calls setLock(…, false) and
        // remembers this, so the unlock method can call setLock(…, true) exactly once.
        if (GlobalVillageFeatures.Instance.featsVillage.isUnlock(GameplayFeatureVillage.villageConstruction))
        {
            doLockFeature = true;
            GlobalVillageFeatures.Instance.featsVillage.setLock(GameplayFeatureVillage.villageConstruction, false);
        }
    }

    void UnlockVillageFeature()
    {
        if (doLockFeature)
        {
            doLockFeature = false;
            GlobalVillageFeatures.Instance.featsVillage.setLock(GameplayFeatureVillage.villageConstruction, true);
        }
    }

    protected override void Desactivation()
    {
        // HERE: VillageEvent should not be deactivated, manually by the player
    }

    protected virtual void CallEventEnd()
    {
        HasEnded = true;
        IsRunning = false;
        StopVillageEventMusic();

        // Listeners run before the ShowManager stops the activity.
        OnEventStop?.Invoke();

        CareActivitiesShowManager.Instance.StopActivity(this);
    }


    #region custom logic Function

    protected async UniTaskVoid FadeInAndFinishSetup()
    {
        // Fades in, holds for 1000 ms, then starts the fade-out without awaiting it, so the method
        // returns before the fade-out ends.
        await SingletonMono<DalteLix.Fader.Fader>.instance.FadeIn();
        await UniTask.Delay(1000);
        SingletonMono<DalteLix.Fader.Fader>.instance.FadeOut().Forget();
    }

    protected void ConfineCamera(bool value)
    {
        // A missing camera reference makes this, and ToggleEndCamera below, do nothing.
        if (ticoutSetVcam == null) return;
        ticoutSetVcam.value = value;
        ticoutSetVcam.Execute();
    }

    protected void ToggleEndCamera(bool value)
    {
        if (ticoutSetEndVcam == null)
            return;

        ticoutSetEndVcam.value = value;
        ticoutSetEndVcam.Execute();
    }

    protected void StartVillageEventMusic()
    {
        Debug.Log("[VillageEvent] StartVillageEventMusic");
        FmodWrapper.Instance.SetVillageEvent(FmodWrapper.VillageEvents.CO10);
    }

    protected void StopVillageEventMusic()
    {
        Debug.Log("[VillageEvent] StopVillageEventMusic");
        FmodWrapper.Instance.SetVillageEvent(FmodWrapper.VillageEvents.None);
    }

    protected void LaunchVillageFeatureSFX()
    {
        FmodWrapper.Instance.playGlobalEmitter("village_feature");
    }

    #endregion
}
