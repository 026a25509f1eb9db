/*
 * Base class for village quests that count progress toward an objective. MakeAvailable shows the
 * quest giver, lets the subclass subscribe to its objective through SubToObjectiv, and registers
 * with the ShowManager. Each OnQuestProgress adds one to questProgress and marks the save dirty;
 * reaching questObjectiv gives the reward and stops the quest through the ShowManager. On stop the
 * giver is hidden and the event postcard is sent. Progress is persisted through serialize and
 * deserialize with a VillageQuestSaveData.
 */
using fwp.industries.facebook;
using selnelix.save;
using UnityEngine;

public abstract class CareActivityVillageQuest : CareActivityEvent, iTiniesSavable, IFacebook
{
    [Tooltip("Valeur à atteindre pour completer l'objectif de quete")]
    [SerializeField]
    protected uint questObjectiv = 3;

    [Header("VillageQuest Common")]
    [Tooltip("Merly that appear when this quest is Available in the village. Show Quest feadback when talking with him.")]
    [SerializeField]
    protected OisterCareActivityGiver activityQuestGiver;

    [Tooltip("Valeur de progression de l'objectif de quete")]
    [SerializeField, ReadOnly]
    protected uint questProgress = 0;

    [SerializeField]
    protected VillageQuestReward questReward;

    #region iSaveBlob implementation

    [System.Serializable]
    public class VillageQuestSaveData : SaveBlobBase
    {
        public uint questProgress;

        public VillageQuestSaveData(iSaveSerializer serializer) : base(serializer) { }
    }

    private VillageQuestSaveData saveDataQuest;

    #endregion
    protected override void setupInternalEarly()
    {
        if (HardLock) return;
        base.setupInternalEarly();

        activityType = "VillageQuest_";
        TinyFacebook.sub(this);
    }

    public override void MakeAvailable()
    {
        base.MakeAvailable();
        ActivateQuestGiver();
        SubToObjectiv();
        CareActivitiesShowManager.Instance.SubscribeVillageQuest(this, true);
    }

    public override void MakeUnavailable()
    {
        base.MakeUnavailable();
        CareActivitiesShowManager.Instance.SubscribeVillageQuest(this, false);
    }

    protected abstract void SubToObjectiv();

    public virtual void OnQuestProgress()
    {
        IncreaseQuestProgress();

        // With an objective of 3, the third call reaches 3 and completes the quest. Once a stop
        // has set IsDone, later calls keep counting but never complete it again.
        if (!IsDone && questProgress >= questObjectiv)
        {
            QuestComplete();
        }
    }

    protected void IncreaseQuestProgress()
    {
        questProgress++;
        SaveMgr.SaveRuntime?.setDirty();
    }

    protected virtual void QuestComplete()
    {
        OnActivitySuccess();
        CareActivitiesShowManager.Instance.StopActivity(this);
    }

    public override void OnActivitySuccess()
    {
        base.OnActivitySuccess();
        questReward?.GiveReward();
    }

    public override void OnActivityStop()
    {
        base.OnActivityStop();
        DesactivateQuestGiver();
    }

    protected virtual void ActivateQuestGiver()
    {
        // activityQuestGiver must be assigned, since there is no null check here or in
        // DesactivateQuestGiver.
        activityQuestGiver.ShowTiny(true);
        activityQuestGiver.SetFindable(true);
        // Added on each MakeAvailable and removed only by DesactivateQuestGiver on stop.
        activityQuestGiver.onInteraction += ShowBubbleFeedback;
    }

    protected virtual void DesactivateQuestGiver()
    {
        activityQuestGiver.ShowTiny(false);
        activityQuestGiver.SetFindable(false);
        activityQuestGiver.onInteraction -= ShowBubbleFeedback;
    }

    protected virtual void ShowBubbleFeedback(OisterCareActivableTiny questGiver)
    {
    }

    public override iSaveBlob serialize()
    {
        // Created on first use and reused afterwards.
        if (saveDataQuest == null)
            saveDataQuest = new VillageQuestSaveData(this);

        saveDataQuest.questProgress = questProgress;
        return saveDataQuest;
    }

    public override void deserialize(iSaveBlob blob)
    {
        saveDataQuest = blob as VillageQuestSaveData;

        // With a missing or wrong-typed blob a fresh one is kept, and questProgress keeps its
        // current value.
        if (saveDataQuest == null)
        {
            saveDataQuest = new VillageQuestSaveData(this);
            return;
        }

        questProgress = saveDataQuest.questProgress;
    }

    protected override string getStamp() => "[CareActivity VillageQuest] ";

    public override string stringify()
    {
        return base.stringify() + "\nquestProgress? " + questProgress +
            "\nquestObjectiv? " + questObjectiv;
    }
}
