/*
 * Abstract base for activities run at a placed building by a resident landlord creature.
 * linkLandlord starts the execSpawnLord coroutine, which finds or creates the landlord, waits
 * until it is ready, then doLinkLord places it and raises presence callbacks. isAvailable,
 * MustExpress and evalInterruptions all read the same landlord, soil and care state, which
 * SetSoiled and SetCareFreeze write. A triggered activity plays the intro dialog, the subclass
 * ExecBuildingActivity, then the outro or fail dialog. When feature_disableFeature is set, it
 * plays only the disabled dialog instead.
 */
using System;
using System.Collections;
using FMODUnity;
using Lightbug.CharacterControllerPro.Demo;
using DalteLix.Tico;
using UnityEngine;

public abstract class OisterActivityBuilding : OisterActivityTrigger
{
    /// <summary>
    /// Invoked with true at the end of doLinkLord and with false by loseLandlord, even when no
    /// landlord was assigned.
    /// </summary>
    public Action<bool> onLordPresence;

    protected const string activity_prefix_building = "building";

    protected const string activity_building_default = "building=ok";

    /// <summary>
    /// Inspector switch that makes execTriggerActivity play only the disabled dialog, skipping the
    /// intro, the activity and the outro.
    /// </summary>
    [SerializeField]
    private bool feature_disableFeature;

    /// <summary>
    /// Assigned only after execSpawnLord's creature reports IsReadyDelayed, and cleared by
    /// loseLandlord, so HasLandlordAssigned stays false while the spawn coroutine is waiting.
    /// </summary>
    [SerializeField]
    [ReadOnly]
    private BrainCritterTiny _landlord;

    [SerializeField]
    [ReadOnly]
    protected OisterBuilding building;

    /// <summary>
    /// Set by SetSoiled; it blocks isAvailable, keeps the building unfindable when a care freeze
    /// ends, and piles the "care.salete" interruption.
    /// </summary>
    protected bool isBuildingSoil;

    /// <summary>
    /// Set through SetLinkCare; it blocks isAvailable and piles the "care.event" interruption.
    /// </summary>
    protected bool isInCareEvent;

    /// <summary>
    /// Subclass work, run by execTriggerActivity between the intro and outro dialogs.
    /// </summary>
    protected abstract IEnumerator ExecBuildingActivity();

    /// <summary>
    /// Null when no building is set; also null, with an error log, when the building's signature is
    /// not a SignatureBuilding.
    /// </summary>
    public SignatureEncyclopedia TinySignature
    {
        get
        {
            if (building == null)
            {
                return null;
            }

            SignatureBuilding signatureBuilding = building.signature as SignatureBuilding;
            if (signatureBuilding == null)
            {
                Debug.LogError("no signature on building?" + building, building);
                return null;
            }

            return signatureBuilding.landlord;
        }
    }

    /// <summary>
    /// Read after ExecBuildingActivity finishes, to choose the fail dialog over the outro; with
    /// this default the outro is always chosen.
    /// </summary>
    protected virtual bool HasFailed
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// True only when the landlord signature exists and its identity is already in the
    /// Encyclopedia; linkLandlord spawns nothing otherwise.
    /// </summary>
    public bool KnownLandlord
    {
        get
        {
            if (TinySignature == null)
            {
                return false;
            }

            TinyIdentity identity = TinySignature.Identity;
            return Encyclopedia.Instance.Contains(identity);
        }
    }

    public BrainCritterTiny Landlord
    {
        get
        {
            return _landlord;
        }
    }

    public bool HasLandlordAssigned
    {
        get
        {
            return _landlord != null;
        }
    }

    /// <summary>
    /// Unlike TinySignature, this does not check building for null.
    /// </summary>
    protected SignatureBuilding BuildingSignature
    {
        get
        {
            return building.BuildingSignature;
        }
    }

    /// <summary>
    /// Findability is the inverse of soiled, so SetSoiled(false) makes the building findable even
    /// during a care freeze.
    /// </summary>
    public void SetSoiled(bool soiled)
    {
        isBuildingSoil = soiled;
        SetFindable(!soiled);
    }

    /// <summary>
    /// SetLinkCare runs first, so ending a freeze can start the landlord spawn. While soiled the
    /// building stays unfindable; otherwise it is findable exactly when not frozen.
    /// </summary>
    public void SetCareFreeze(bool freeze)
    {
        SetLinkCare(freeze);
        if (isBuildingSoil)
        {
            SetFindable(false);
        }
        else
        {
            SetFindable(!freeze);
        }
    }
    /// <summary>
    /// Leaving a care event (false) relinks the landlord through linkLandlord's usual checks.
    /// </summary>
    private void SetLinkCare(bool inCare)
    {
        isInCareEvent = inCare;
        if (!inCare)
        {
            linkLandlord();
        }
    }

    /// <summary>
    /// True when the currently selected tiny's signature compares equal to the landlord signature;
    /// linkLandlord then spawns nothing.
    /// </summary>
    public bool IsSelectionLord
    {
        get
        {
            BrainCritterTiny currentTiny = TinySelector.instance.getCurrentTiny();
            if (currentTiny != null && currentTiny.signature.compare(TinySignature))
            {
                return true;
            }

            return false;
        }
    }

    protected override string GetActivityCinematicBlockerUid()
    {
        return "activity:" + BuildingSignature.IdentitySub;
    }

    protected override void validate(bool force = false)
    {
        base.validate(force);
        bool noTinySignature = TinySignature == null;
    }

    protected sealed override void onMiomeLinked()
    {
        base.onMiomeLinked();
    }

    protected override Ticond[] GetTiconds()
    {
        return new Ticond[0];
    }

    /// <summary>
    /// Checked in order: a landlord must be assigned, the building must not be soiled and not in a
    /// care event, and only then is the base rule asked.
    /// </summary>
    protected override bool isAvailable()
    {
        if (!HasLandlordAssigned)
        {
            return false;
        }

        if (isBuildingSoil)
        {
            return false;
        }

        if (isInCareEvent)
        {
            return false;
        }

        return base.isAvailable();
    }

    protected override void evalSanityCheck()
    {
        base.evalSanityCheck();
        sanityAppendState("tiny signature", TinySignature != null);
        sanityAppendState("building", building != null);
    }

    public virtual void onBuildingPlaced()
    {
    }

    public virtual void onPopcornBinded()
    {
    }

    /// <summary>
    /// Three early exits: codex buildings, landlords absent from the Encyclopedia, and a landlord
    /// that is the current selection. Otherwise the link finishes asynchronously, so _landlord is
    /// not yet set when this returns.
    /// </summary>
    public void linkLandlord()
    {
        if (BuildingSignature.IsCodex)
        {
            return;
        }
        if (!KnownLandlord)
        {
            return;
        }
        if (IsSelectionLord)
        {
            return;
        }

        StartCoroutine(execSpawnLord());
    }
    /// <summary>
    /// Chooses the landlord source in order: the already-assigned landlord, then a browse by
    /// identity sub, then extraction from FactoryTiny.
    /// </summary>
    private IEnumerator execSpawnLord()
    {
        TinyIdentity identity = TinySignature.Identity;
        BrainCritterTiny landlord = null;
        if (_landlord != null)
        {
            landlord = _landlord;
        }
        else
        {
            landlord = SignatureTiny.browse(identity.sub);
            if (!(landlord != null))
            {
                landlord = FactoryTiny.get().extract(identity.sub);
            }
        }

        // Waits frame by frame for readiness before storing the landlord and linking it.
        yield return new WaitUntil(() => landlord.IsReadyDelayed);
        _landlord = landlord;
        doLinkLord();
    }
    /// <summary>
    /// Points the landlord's KappaVillageInfo at this building and materializes it if needed. It
    /// spawns the landlord on the ground at uiPosition with sorting order -1 and marks it not
    /// playable. It then runs reactLordPresence before the public callback and makes the building
    /// findable.
    /// </summary>
    private void doLinkLord()
    {
        _landlord.GetCapacityOfType<KappaVillageInfo>().setLandlord(this);
        if (!_landlord.isMaterialized())
        {
            _landlord.materialize();
        }

        _landlord.spawnAt(uiPosition.position);
        _landlord.spawnOnGround();
        _landlord.Appearance.SetSortingOrder(-1);
        BrainUtility.SetPlayable(_landlord, false);
        reactLordPresence(true);
        onLordPresence?.Invoke(true);
        refreshInteractivity();
        SetFindable(true);
    }

    protected virtual void reactLordPresence(bool presence)
    {
    }

    /// <summary>
    /// While the activity executes it only logs and returns null, changing nothing. Otherwise it
    /// may hand the landlord to the homeless spawner, unlinks it, clears _landlord and triggers a
    /// global interaction re-evaluation. It returns the previous landlord, or null if there was
    /// none.
    /// </summary>
    public BrainCritterTiny loseLandlord(bool moveToBidonville)
    {
        if (IsActivityExecuting)
        {
            Debug.LogWarning("can't unlink landlord from active activity !", this);
            Debug.LogWarning(getStamp() + " activity : " + base.name + " , seems to be running ? but trying to unlink landlord here", this);
            return null;
        }

        BrainCritterTiny landlord = _landlord;
        if (landlord != null)
        {
            if (moveToBidonville)
            {
                LandlordSpawners.instance.spawnHomeless(landlord, null);
            }

            landlord.GetCapacityOfType<KappaVillageInfo>().setLandlord(null);
        }

        onLordPresence?.Invoke(false);
        _landlord = null;
        refreshInteractivity();
        OisterActivityTrigger.eventEvalInteract(false);
        return landlord;
    }

    /// <summary>
    /// An empty first-dialog uid counts as already played, so buildings without one never get the
    /// first-dialog override.
    /// </summary>
    protected bool HasPlayedFirst()
    {
        string firstDialog = building.BuildingSignature.dialog_activity.stump_activity_first;
        if (string.IsNullOrEmpty(firstDialog))
        {
            return true;
        }
        return TiniesDialogMgr.Instance.isDialogPlayed(firstDialog);
    }

    /// <summary>
    /// Sealed, so subclasses shape the sequence only through ExecBuildingActivity, HasFailed and
    /// the Get*Dialog methods.
    /// </summary>
    protected sealed override IEnumerator execTriggerActivity()
    {
        yield return base.execTriggerActivity();
        if (feature_disableFeature)
        {
            Debug.LogWarning("[DISABLED FEATURE]\tplaying diasabled dialog (see prefab inspector)");
            yield return ExecDialog(GetDisabledDialog());
        }
        else
        {
            yield return ExecDialog(GetIntroDialog());
            yield return ExecBuildingActivity();
            yield return ExecDialog((!HasFailed) ? GetOutroDialog() : GetFailedDialog());
        }
    }

    protected virtual string GetIntroDialog()
    {
        return building.BuildingSignature.dialog_activity.stump_activity_intro;
    }

    protected virtual string GetOutroDialog()
    {
        return building.BuildingSignature.dialog_activity.stump_activity_exit;
    }

    protected virtual string GetFailedDialog()
    {
        return building.BuildingSignature.dialog_activity.stump_activity_fail;
    }

    protected virtual string GetDisabledDialog()
    {
        return building.BuildingSignature.dialog_activity.stump_activity_disabled;
    }
    /// <summary>
    /// Null or empty uids finish immediately without calling the dialog manager.
    /// </summary>
    protected IEnumerator ExecDialog(string duid)
    {
        if (!string.IsNullOrEmpty(duid))
        {
            yield return TiniesDialogMgr.Instance.callDialogByUidAsync(duid);
        }
    }

    protected override void evalInterruptions()
    {
        base.evalInterruptions();
        pileInterruption("lord.selected", TinySelector.instance.isCurrentSelection(Landlord));
        pileInterruption("care.event", isInCareEvent);
        pileInterruption("care.salete", isBuildingSoil);
    }

    /// <summary>
    /// True when EvalMustExpress reports nothing new for this building.
    /// </summary>
    protected virtual bool MustDialogNoContent()
    {
        if (!EvalMustExpress())
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// An unplayed first dialog wins and ends evaluation. Otherwise, when there is no new content,
    /// the prologue dialog is used during the prologue, then the no-content dialog if one is set,
    /// else only a warning is logged.
    /// </summary>
    protected override void evalOverrides()
    {
        base.evalOverrides();
        if (!HasPlayedFirst())
        {
            pileOverrideDialog(building.BuildingSignature.dialog_activity.stump_activity_first);
            return;
        }

        if (MustDialogNoContent())
        {
            if (SaveViewEvents.IsPlayingPrologue())
            {
                pileOverrideDialog(building.BuildingSignature.dialog_activity.stump_activity_prologue);
            }
            else if (!string.IsNullOrEmpty(building.BuildingSignature.dialog_activity.stump_activity_no_content))
            {
                pileOverrideDialog(building.BuildingSignature.dialog_activity.stump_activity_no_content);
            }
            else
            {
                Debug.LogWarning("activity: no new content but nothing to say about it", this);
            }
        }
    }

    /// <summary>
    /// Finishing the action whose value equals the first-dialog uid is what fires
    /// onFeatureUnlocked.
    /// </summary>
    protected override void ActivityEnded(ActivityAction act)
    {
        base.ActivityEnded(act);
        if (act != null && act.value == building.BuildingSignature.dialog_activity.stump_activity_first)
        {
            onFeatureUnlocked();
        }
    }

    protected virtual void onFeatureUnlocked()
    {
    }

    /// <summary>
    /// The order matters: an unplayed first dialog forces expression before interruptions are
    /// checked. Example: landlord assigned, not soiled, first dialog unplayed and the landlord
    /// selected gives true, while the same state after the first dialog gives false.
    /// </summary>
    protected sealed override bool MustExpress()
    {
        if (!base.MustExpress())
        {
            return false;
        }
        if (!isAvailable())
        {
            return false;
        }
        if (!HasPlayedFirst())
        {
            return true;
        }
        if (IsInterrupted())
        {
            return false;
        }
        return EvalMustExpress();
    }

    protected virtual bool EvalMustExpress()
    {
        return false;
    }

    /// <summary>
    /// Expression is played on the landlord, so nothing is shown while no landlord is linked.
    /// </summary>
    protected override void OnExpressingStart()
    {
        if (Landlord != null)
        {
            Landlord.GetCapacityOfType<KappaToExpress>().Express(_expressPhyla, 0f);
        }
    }

    protected override void OnExpressingStop()
    {
        if (Landlord != null)
        {
            Landlord.GetCapacityOfType<KappaToExpress>().Stop();
        }
    }

    /// <summary>
    /// The "NewContent" entry prints the MustDialogNoContent result.
    /// </summary>
    public override string stringify()
    {
        return base.stringify() + "\n[Activity.building]" + stringifyFormatStatus(KnownLandlord, "KnownLandlord") + stringifyFormatStatus(HasLandlordAssigned, "HasLandlordAssigned") + stringifyFormatStatus(TiniesDialogMgr.Instance.isDialogPlayed(building.BuildingSignature.dialog_activity.stump_activity_first), "stump_activity_first") + stringifyFormatStatus(MustDialogNoContent(), "NewContent");
    }
}
