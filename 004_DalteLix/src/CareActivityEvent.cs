/*
 * Base class for one-off village events gated by the state of the village.
 * TryToMakeAvailableThisEvent snapshots the current cycle, population and idle count into
 * currentVillageParams through Initialize. It then compares each against the eventVillageParams
 * minimums, checks the saved unlock and whether the event's postcard already exists, and only then
 * activates the GameObject and makes the event available. Any stop sends the completion postcard,
 * which blocks later availability, and sets alreadyDone.
 */
using System;
using fwp.industries.facebook;
using selnelix.save;
using UnityEngine;

public abstract class CareActivityEvent : CareActivityAnimated, iTiniesSavable, IFacebook
{
    /// <summary>
    /// Held in memory only; the TaveUnlockable blob created here does not include it.
    /// </summary>
    private bool alreadyDone = false;

    [SerializeField, ReadOnly]
    private VillageParams currentVillageParams;

    [Serializable]
    [Tooltip("Definir ici les conditions pour que cet Evenement de Village se joue lorsqu'on arrive dans le village")]
    public struct VillageParams
    {
        [Tooltip("Cycle de progression de l'aventure")]
        public uint cycle;

        [Tooltip("Nombre de Populous (oisifs + landlords) qui peuplent le village")]
        public uint populous;

        [Tooltip("Nombre de Oisifs qui peuplent le village")]
        public uint oisifs;

        public VillageParams(uint _cycle, uint _populous, uint _oisifs)
        {
            cycle = _cycle;
            populous = _populous;
            oisifs = _oisifs;
        }
    }
    
    [Tooltip("Conditions to make this Event Available")]
    public VillageParams eventVillageParams = new VillageParams(_cycle: 1, _populous: 3, _oisifs: 3);

    [SerializeField]
    private string postcardId;

    public abstract void LaunchLogic();

    #region iSaveBlob implementation

    /// <summary>
    /// This is null when the assigned blob is not a TaveUnlockable.
    /// </summary>
    private TaveUnlockable save => SaveBlob as TaveUnlockable;
    public override iTinyBlob createBlob() => new TaveUnlockable(this, false);

    public bool IsDone => alreadyDone;

    #endregion

    protected override void Initialize()
    {
        // No null check here, unlike CurrentCycle in chores: GlobalVillageFeatures.Instance must
        // exist when an event is evaluated.
        currentVillageParams.cycle    = GlobalVillageFeatures.Instance.villageTimeCycle;
        currentVillageParams.populous = SaveViewEvents.CountPopulationGiga();
        currentVillageParams.oisifs   = SaveViewEvents.CountOisif();
    }

    public virtual bool TryToMakeAvailableThisEvent()
    {
        Initialize();

        // The checks short-circuit in this order, and each minimum is inclusive: a current cycle
        // of 1 passes a requirement of 1.
        if (!HasEnoughCycle())      return false;
        if (!HasEnoughPopulous())   return false;
        if (!HasEnoughOisifs())     return false;
        if (!IsUnlock())            return false; // saved lock
        if (HasPostcard())          return false; // already done

        // The GameObject is activated before MakeAvailable runs.
        gameObject.SetActive(true);
        MakeAvailable();

        return true;
    }

    private bool HasPostcard()
    {
        return SaveViewEvents.PostVillage.hasPostcard(postcardId);
    }

    private bool HasEnoughCycle()
    {
        return currentVillageParams.cycle >= eventVillageParams.cycle;
    }

    private bool HasEnoughOisifs()
    {
        return currentVillageParams.oisifs >= eventVillageParams.oisifs;
    }

    private bool HasEnoughPopulous()
    {
        return currentVillageParams.populous >= eventVillageParams.populous;
    }

    public override void Activation()
    {
        base.Activation();
    }

    public override void OnActivitySuccess()
    {
        base.OnActivitySuccess();
    }
    public override void OnActivityStop()
    {
        base.OnActivityStop();
        // The postcard is sent on every stop, win or not, so any stop makes HasPostcard reject
        // this event afterwards.
        SendEventCompletionPostcard();
        alreadyDone = true;
    }

    protected void SendEventCompletionPostcard()
    {
        SaveViewEvents.PostVillage.sendPostcard(postcardId, true);
    }

    [ContextMenu("cancel event")]
    public void DoCancelEvent()
    {
        CancelEvent();
    }

    protected virtual void CancelEvent()
    {
    }

    public override string stringify()
    {
        var content = base.stringify();

        if (save != null)
        {
            // alreadyDone is printed only when a TaveUnlockable blob is present.
            content += "\nalreadyDone? " + alreadyDone;
        }

        return content;
    }

    public bool isLockingPile() => IsVillageActive();
}
