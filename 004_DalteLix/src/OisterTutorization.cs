using fwp.industries.facebook;
using personihop;
using System.Collections;
using System.Collections.Generic;
using DalteLix.Newton;
using UnityEngine;
using static TiniesControllerSwapper;

/// <summary>
/// master class for tutorization
/// inherit from base class, add zopo crossing behaviour
/// 
/// - value presence
///     when true : 
///         - the tutorization panel presence get activated if zopo gets crossed 
///         - save class will register that tutorization has been read once and flag it as unlock
/// - can automatically change icons on user inputs change, refering to TiniesControllerSwapper class for more informations
/// </summary>

public class OisterTutorization : OisterBase, iTiniesSavable, selnelix.save.iSaveSerializer, selnelix.save.iSaveSignature, iTiniesFacebook, TiniesControllerSwapper.iControllerSwapper
{
    // ui tuto visual icons // inputs hints
    #region ui hints icons
    [SerializeField]
    Transform layoutGamepad = default;

    [SerializeField]
    Transform layoutKeyboard = default;
    #endregion

    [SerializeField] bool doNotUseAnimator = false;

    /// <summary>
    /// Animation is set up only with the animator allowed, at least one animator and at least one
    /// zone; otherwise zones are never bound and presence only comes from the initial call in
    /// CallOn.
    /// </summary>
    private bool IsSetupForAnimations { get => doNotUseAnimator == false && animators.Length > 0 && zopos.Length > 0; }

    [SerializeField]
    Animator[] animators = default;

    [SerializeField, Tooltip("zopos qui activent et desactive ce tuto")]
    ZonePortalInvert[] zopos = default;
    [SerializeField, ReadOnly]
    bool presence = default,
        forcedVisible = default;

    [SerializeField]
    private TiniesLocalizationStaticTuto[] staticLocalizationTuto = default;

    [SerializeField, ReadOnly]
    private OisterControllerInputHint[] gamepad_keys = default;

    [SerializeField, ReadOnly]
    private UiControllerReactorKeyboard[] keyboard_keys = default;

    [SerializeField]
    private float delayedActivation = default;

    const string bool_visible = "visible";


    #region builder methods
    protected override void build() // builder methods
    {
        base.build();
        // Subscribes to input device changes so the hint icons follow the active controller; the
        // matching unsubscribe is in onDestroy.
        TiniesControllerSwapper.subReact(this, true);
    }
    protected override void onDestroy()
    {
        base.onDestroy();
        TiniesControllerSwapper.subReact(this, false);
    }
    protected override void validateSource(bool force) // builder methods
    {
        base.validateSource(force);
        // localization tuto static
        // gather all localization facility for tuto text automation ( like hit A
        if (staticLocalizationTuto == null || force)
        {
            // Inactive children are included so hidden panels are still gathered; the arrays are
            // only refilled when null or when forced.
            staticLocalizationTuto = GetComponentsInChildren<TiniesLocalizationStaticTuto>(true);
        }
        if (gamepad_keys == null || force)
        {
            gamepad_keys = GetComponentsInChildren<OisterControllerInputHint>(true);
        }

        {
            if (keyboard_keys == null || force)
            {
                keyboard_keys = GetComponentsInChildren<UiControllerReactorKeyboard>(true);
            }
            foreach (var e in keyboard_keys)
            {
                if (!e.IsProperlySetup)
                {
                    Debug.LogError(e + " not setup properly", e);
                }
            }
        }
        // With the animator disabled the array is emptied, which makes IsSetupForAnimations false,
        // so zone crossings are never bound.
        if (doNotUseAnimator)
        {
            animators = new Animator[] { };
            return;
        }
        animators = GetComponentsInChildren<Animator>(true);
    }

    protected override void reactMaterialize() // react methods
    {
        base.reactMaterialize();
        // A positive delay defers CallOn to a coroutine; zero or negative shows the tutorial at
        // once.
        if (delayedActivation > 0)
        {
            StartCoroutine(execDelay(delayedActivation));
            return;
        }
        CallOn();
    }
    protected override void reactDematerialize() // react methods
    {
        base.reactDematerialize();
        CallOff();
    }
    #endregion
    void CallOn()
    {
        // on start, manage wich icons to wrap ( keyboard / gamepad
        // and bind animator
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        bool presenceCheck = false;

        if (IsSetupForAnimations)
        {
            foreach (var zopo in zopos)
            {
                if (zopo.gameObject.activeSelf)
                {
                    // The handler is removed before it is added, so a zone that is already bound
                    // is not bound a second time on a later CallOn; other subscribers are kept.
                    zopo.onCross -= OnCross;
                    zopo.onCross += OnCross;
                    // If any active zone already holds the crosser, the panel starts as present
                    // without waiting for a new crossing.
                    if (zopo.HasPresence)
                    {
                        presenceCheck = true;
                    }
                }
            }
        }

        foreach (var langage in staticLocalizationTuto)
        {
            if (langage == null)
            {
                continue;
            }
            langage.onLocalization();
        }

        // Initial sync with no zone or crosser; this also marks the save as unlocked when presence
        // is already true.
        OnCross(null, null, presenceCheck);
    }

    IEnumerator execDelay(float delay)
    {
        while (delay > 0)
        {
            // Uses scaled time, so a time scale of zero holds the delay.
            delay -= Time.deltaTime;
            yield return null;
        }
        CallOn();
    }
    void CallOff()
    {
        if (IsSetupForAnimations)
        {
            foreach (var zopo in zopos)
            {
                if (zopo == null)
                {
                    continue;
                }
                // Null zones are skipped here but not in CallOn.
                zopo.onCross -= OnCross;
            }
        }
    }

    private void solveAnimators()
    {
        foreach (var animator in animators)
        {
            if (animator == null)
            {
                continue;
            }

            // Visible if the player is in the zone or visibility is forced, so forcing cannot hide
            // a panel the player is standing in.
            animator.SetBool(bool_visible, presence || forcedVisible);
        }
    }

    public void solveAnimatorVisibility(bool visible)
    {
        // force animators visibility
        //      regardless of realtime presence status
        //      made for tuto tiny presentation intro cinematic
        forcedVisible=visible;
        solveAnimators();
    }


    // on simple zone function binded as an Action in a set of zones
    // flags the tutorization as read
    // since we expect an OisterTuto to be uniquly explained once
    private void OnCross(ZonePortal zone, iZoneCrosser crosser, bool cross)
    {
        presence = cross;
        // The save is written only on the first entering crossing; leaving or crossing again never
        // rewrites it.
        if (cross && !save.IsUnlock)
        {
            save.Set(true);
        }
        doSwapControllerIcons();
    }
    
    #region savable data
    /// <summary>
    /// Null when the blob is not a TaveUnlockable.
    /// </summary>
    public TaveUnlockable save => SaveBlob as TaveUnlockable;
    public override iTinyBlob createBlob()
    {
        // A new blob starts locked, meaning the tutorial has not been seen yet.
        return new TaveUnlockable(this, false);
    }
    #endregion

    public void doSwapControllerIcons()
    {
        if (layoutKeyboard != null)
        {
            // Exactly one of the two layouts is active, depending on keyboard focus; an unassigned
            // layout is left untouched.
            layoutKeyboard.gameObject.SetActive(TiniesControllerSwapper.IsKeyboardFocused);
            foreach (var keyboard_key in keyboard_keys)
            {
                if (keyboard_key == null)
                {
                    continue;
                }
                keyboard_key.doControlsSwap();
            }
        }

        if (layoutGamepad != null)
        {
            layoutGamepad.gameObject.SetActive(!TiniesControllerSwapper.IsKeyboardFocused);
            foreach (var gamepad_key in gamepad_keys)
            {
                if (gamepad_key == null)
                {
                    continue;
                }
                gamepad_key.doSwapControllerIcons();
            }
        }
        // Every crossing and device swap ends here, so animator visibility is refreshed on both.
        solveAnimators();
    }

    public override string stringify()
    {
        return base.stringify()
            + stringifyFormatStatus(presence, "presence")
            + stringifyFormatStatus(forcedVisible, "visible(forced)");
    }
}
