/*
 * Tracks whether a findable object has been collected, using two sources: its own TaveUnlockable
 * save blob and the encyclopedia entry for its signature. At delayed setup, setupDelayed
 * reconciles the two. A stored encyclopedia quantity that already reaches the signature's unlock
 * quantity is added as unlocked, and an unlocked signature marks the blob. StartInteraction goes
 * through doPickup to the ExecPickup coroutine. That coroutine hides the object, awaits the
 * overridable ExecPrePickup, then setPickedUp counts the pickup, shows feedback, signals the
 * subpart, saves and dematerializes. Radar-detected objects that are not yet picked register with
 * TinyFacebook and keep the fossil radar informed.
 */
using System.Collections;
using System.Collections.ObjectModel;
using UnityEngine;
using selnelix.save;
using fwp.industries.facebook;

/// <summary>
/// onlook + pickup
/// </summary>
public abstract class MeldalinDiscoverable : MeldalinTouchable, iTiniesSavable, iSaveSignature, iTiniesFacebook, iSignaturable
{
    [SerializeField] protected SignatureEncyclopedia signature;
    /// <summary>
    /// Set in StartInteraction just before doPickup so that subclasses can read the picking brain
    /// inside ExecPrePickup.
    /// </summary>
    protected BrainBase pickupCandidate;
    /// <summary>
    /// Non-null while a pickup coroutine runs and cleared at the end of setPickedUp; a second
    /// doPickup in that window logs an error and is ignored.
    /// </summary>
    Coroutine _execPickup;
    /// <summary>
    /// When true, a picked-up object stays materialized but is made unfindable in reactMaterialize
    /// instead of disappearing.
    /// </summary>
    public bool dontDematOnPickup;

    /// <summary>
    /// Sent together with the signature identity in every pickup subpart signal, both at setup for
    /// earlier pickups and at pickup time.
    /// </summary>
    [SerializeField] int uniqSubpartId;
    [SerializeField] protected bool detectedByRadar;

    public DataSignature GetSignature() { return signature; }
    public SignatureEncyclopedia GetSignatureEncyclo() { return signature; }

    #region save
    TaveUnlockable save => SaveBlob as TaveUnlockable;
    public override iTinyBlob createBlob() { return new TaveUnlockable(this); }
    #endregion

    /// <summary>
    /// Either source is enough: an unlocked own blob, or an encyclopedia entry that reports the
    /// signature as unlocked.
    /// </summary>
    public bool IsPickedUp()
    {
        if (null != save && save.IsUnlock) return true;
        return null != signature && SaveViewEncyclopedia.IsUnlocked(signature);
    }

    protected override void build()
    {
        base.build();
    }
    protected override void setupInternal()
    {
        base.setupInternal();
        if (Application.isEditor && null == signature) Debug.LogError("no signature on discoverable ? "+this);

        _delay_selection = detectedByRadar;
    }
    protected override void evalSanityCheck()
    {
        base.evalSanityCheck();
        // A signature whose UnlockQuantity is zero or negative is reported by the sanity check.
        if(signature.UnlockQuantity <= 0) sanityAppend("wrong quantity in signature");
    }
    protected override void setupDelayed()
    {
        base.setupDelayed();
        // Captured before the reconciliation below, so the subpart signal and the radar
        // registration reflect the state the object loaded with.
        bool pickedUpBefore = IsPickedUp();
        if (!SaveViewEncyclopedia.IsUnlocked(signature))
        {
            // Example: 3 stored for this identity with an UnlockQuantity of 3 adds the signature
            // with its full unlock quantity.
            if (SaveViewEncyclopedia.FetchData(signature.Identity).quantity >= signature.UnlockQuantity)
            {
                SaveViewEncyclopedia.Add(signature, signature.UnlockQuantity);
            }
        }
        else save.Set(true);

        // send signal that a pickable gets initialized
        if (pickedUpBefore) SaveViewEvents.sendPickupSubpartSignal(signature.Identity, uniqSubpartId);
        
        // Only radar objects still to be found join TinyFacebook; broadcastUnpickable reads the
        // same registry by type.
        if (detectedByRadar && !pickedUpBefore) 
        {
            TinyFacebook.sub(this);
            CommonUiMgr.instance.fossilRadar.TryFindFossils();
        }
    }

    /// <summary>
    /// Without a signature the object is never materialized; once picked up, it is materialized
    /// only when dontDematOnPickup is set.
    /// </summary>
    protected override bool mustBeMaterialized()
    {
        if (null == signature) return false;
        bool pickedUp = IsPickedUp();
        if (pickedUp && !dontDematOnPickup) return false;
        return true;
    }
    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        if (IsPickedUp() && dontDematOnPickup) makeUnpickable();
    }

    protected override void FoundBySelection(BrainBase brain)
    {
        base.FoundBySelection(brain);
        // The encyclopedia is told on every selection; the blob's seen flag is set once and marked
        // dirty so it gets saved.
        SaveViewEncyclopedia.SetSignatureSeen(signature);
        if (null != save && !save.seen)
        {
            save.seen = true;
            save.IsDirty = true;
        }
    }
    
    public void makeUnpickable()
    {
        SetFindable(false);
    }

    #region interaction
    /// <summary>
    /// Sealed, so subclasses customize through canPickup, ExecPrePickup, onPickedUpTooMany and
    /// mustBroadcastUnpickable. The pickup animation trigger fires even when the object is already
    /// picked up.
    /// </summary>
    public sealed override void StartInteraction(BrainBase brain, string actionUid)
    {
        if (!canPickup()) return;
        brain.Appearance.SetTrigger("override_pickUp");
        if (!IsPickedUp())
        {
            pickupCandidate = brain;
            doPickup();
            // Checked right after the coroutine starts; the default ExecPrePickup yields a frame,
            // so the encyclopedia add has not happened yet at this point.
            if (mustBroadcastUnpickable()) broadcastUnpickable(); 
        }
        else onPickedUpTooMany();
    }

    protected virtual void onPickedUpTooMany()
    {
        broadcastUnpickable();
    }
    protected virtual bool mustBroadcastUnpickable()
    {
        // By default, matching trinkets are disabled once the signature is unlocked.
        return SaveViewEncyclopedia.IsUnlocked(signature);
    }
    #endregion

    #region pickup
    protected virtual bool canPickup()
    {
        // No pickup while any dialog is live; stringify also reports this result.
        if (TiniesDialogMgr.Instance != null && TiniesDialogMgr.Instance.IsAnyDialogLive)
        {
            return false;
        }
        return true;
    }
    protected virtual void doPickup()
    {
        if (null != _execPickup) 
        {
            Debug.LogError("no redo");
            return;
        } 
        // StartCoroutine runs ExecPickup up to its first yield immediately, so SetFindable(false)
        // is applied before this returns.
        _execPickup = StartCoroutine(ExecPickup());
        if (detectedByRadar) CommonUiMgr.instance.fossilRadar.UpdateFossilCount(this);
    }
    IEnumerator ExecPickup()
    {
        SetFindable(false);
        yield return ExecPrePickup();
        setPickedUp();
    }

    void setPickedUp()
    {
        bool alreadyKnown = SaveViewEncyclopedia.IsUnlocked(signature);
        if (Application.isEditor & alreadyKnown) Debug.LogError("already known on pickup ?");
        if (!alreadyKnown)
        {
            SaveViewEncyclopedia.Add(signature, 1);
            bool isNowKnown = SaveViewEncyclopedia.IsUnlocked(signature);
            // Inside this branch alreadyKnown is false, so the flag means this single add turned
            // the signature unlocked: that shows discovery feedback, and otherwise trinket
            // feedback.
            popFeedback(alreadyKnown != isNowKnown);
        }
        TiniesAchievements.Instance?.checkAll();
        SaveViewEvents.sendPickupSubpartSignal(signature.Identity, uniqSubpartId);
        save.Set(true);
        if(!dontDematOnPickup) dematerialize();
        // Cleared last, so doPickup can start a new pickup.
        _execPickup = null;
    }

    /// <summary>
    /// Hook for a delay before the pickup is counted; the default waits one frame.
    /// </summary>
    protected virtual IEnumerator ExecPrePickup()
    {
        yield return null;
    }
    void popFeedback(bool justDiscovered)
    {
        // pas de VFX
        if (justDiscovered)
        {
            CommonUiMgr.instance.discoveryFeedback.callDiscover(signature);
            return;
        }
        CommonUiMgr.instance.discoveryFeedback.callTrinket(signature);
    }
    #endregion

    #region event based
    public override void onMiomeUnloadEarly()
    {
        base.onMiomeUnloadEarly();
        // A radar object unloaded before pickup is reported to the radar as gone.
        if (detectedByRadar && !IsPickedUp())
        {
            CommonUiMgr.instance.fossilRadar.OnFossilDemat(this);
        }
    }
    #endregion

    #region logic

    void broadcastUnpickable()
    {
        // A null group only logs a warning; otherwise every registered trinket whose signature
        // isSub of this IdentitySub is made unpickable.
        ReadOnlyCollection<MeldalinTrinket> trinkets = TinyFacebook.getGroup<MeldalinTrinket>();
        if(trinkets == null) {
            Debug.LogWarning("trinkets array is null ? can't disable pickup", this);
            return;
        }
        foreach (var item in trinkets)
        {
            if (item.signature.isSub(signature.IdentitySub)) item.makeUnpickable();
        }
    }
    #endregion

    #region debug

    public override string stringify()
    {
        string ret = base.stringify();
        if(null == signature) ret += " no signature ?";
        else ret += "\nsignature: "+signature;
        // Status lines are added only in play mode, and the encyclopedia details only when a save
        // exists.
        if (Application.isPlaying) 
        {
            ret += stringifyFormatStatus(IsPickedUp(), nameof(IsPickedUp));
            ret += stringifyFormatStatus(canPickup(), nameof(canPickup));
            if(SaveMgr.HasSave) {
                bool isKnown = SaveViewEncyclopedia.IsUnlocked(signature);
                ret += stringifyFormatStatus(isKnown, "encyclo.known");
                if(!isKnown) {
                    ret += "[NOT UNLOCKED]";
                    var etroudi = SaveViewEncyclopedia.GetData(signature.Identity);
                    if(null == etroudi) ret += "no encyclo data for : "+signature.Identity;
                    else ret += "encyclo.data : "+etroudi;
                }
            }
        } 
        return ret;
    }
    #endregion
}
