/*
 * Chores activity whose dirtiness is persisted as a soil level plus the village time cycle of its
 * last change, in a ChoresSaveData blob. Subclasses decide when soiling happens through
 * SoilingLogic, which InitializeSoiling calls, and they draw the visuals. IncSoilLevel raises the
 * level by one up to SoilLevelMax, records the cycle and marks the save dirty. A win clears the
 * soil, hides the visuals, makes the chore unavailable, sets isDone and raises onChoresDone. The
 * chore is village-active exactly while its saved level is above None, and there is no cooldown
 * after a win.
 */
using System;
using System.Collections;
using fwp.industries.facebook;
using selnelix.save;
using UnityEngine;

public abstract class CareActivityChores : CareActivityAnimated, iTiniesSavable, IFacebook
{
    [Serializable]
    public class ChoresSaveData : TaveBlobBase
    {
        /// <summary>
        /// Holds a SoilLevel as an unsigned value, from 0 for None to 4 for Extreme.
        /// </summary>
        public uint soilLevel;
        /// <summary>
        /// Village time cycle at the last level change or clear; IsNewCycle compares it with the
        /// current one.
        /// </summary>
        public uint lastSoilCycle;

        public ChoresSaveData(iSaveSerializer serializer) : base(serializer) { }
    }

    public enum SoilLevel { None, Slight, Moderate, Heavy, Extreme }

    [Header("Chores Parameters")]
    [SerializeField, ReadOnly]
    private int _soilLevelMax;

    [Tooltip("Permet de savoir si cette corvee a ete faite lors de ce passage dans le village")]
    [SerializeField, ReadOnly]
    private bool isDone = false;

    public Action<CareActivityChores> onChoresDone; // called when chores are done

    protected int SoilLevelMax { get => _soilLevelMax; set => _soilLevelMax = value; }
    /// <summary>
    /// Falls back to cycle 0 when no GlobalVillageFeatures instance exists.
    /// </summary>
    private uint CurrentCycle => GlobalVillageFeatures.Instance == null ? 0 : GlobalVillageFeatures.Instance.villageTimeCycle;
    public bool IsDone => isDone;

    protected override void setupInternalEarly()
    {
        base.setupInternalEarly();

        // A hard-locked chore gets no type tag and no registration, but validateDataInEditor still
        // runs.
        if (!HardLock)
        {
            activityType = "Chores_";
            TinyFacebook.sub(this);
        }

        validateDataInEditor();
    }

    protected override void validateSource(bool force)
    {
        base.validateSource(force);

        validateDataInEditor();
    }

    protected override void validateInstance(bool force)
    {
        base.validateInstance(force);

        validateDataInEditor();
    }

    protected virtual void validateDataInEditor()
    {
        SoilLevelMax = 0;
    }

    public virtual bool InitializeSoiling()
    {
        return SoilingLogic();
    }

    protected abstract bool SoilingLogic();
    protected abstract void ShowAllSoilLevelVisuals(SoilLevel level);
    protected abstract void HideAllSoilLevelVisuals();

    public override bool IsVillageActive()
    {
        // Without a ChoresSaveData blob the chore is never active, and isVillageActive is left
        // untouched.
        if (save == null) return false;

        isVillageActive = Level > 0;
        return isVillageActive;
    }

    protected override void OnGameWon()
    {
        OnActivitySuccess();
        // This calls the Animated version directly, so the trigger update in this class's
        // OnActivityStop is not run here; ClearSoil has already made the chore unavailable.
        base.OnActivityStop();
    }

    protected override IEnumerator ResetRoutine()
    {
        // Ends on the next frame without touching isSleeping or the trigger, so the cooldown of
        // the base class never happens for chores.
        yield return null;
    }

    public override void Activation()
    {
        base.Activation();
    }

    public override void OnActivitySuccess()
    {
        base.OnActivitySuccess();
        ClearSoil();
    }

    public override void OnActivityStop()
    {
        base.OnActivityStop();

        // subscribe to trigger if still dirty
        if (Level > 0)
            trigger?.SetFindable(true);
        else
            trigger?.SetFindable(false);
    }

    /// <summary>
    /// For example, a last cycle of 3 and a current cycle of 4 give true; equal cycles give false.
    /// </summary>
    protected virtual bool IsNewCycle() => LastCycle < CurrentCycle;

    protected virtual void IncSoilLevel()
    {
        if (save != null)
        {
            // For example, Moderate (2) with a max of 4 gives 3, which is saved with the current
            // cycle. At Extreme (4) the clamp keeps 4: nothing is saved, but the Extreme visuals
            // are shown again.
            var newLevel = Mathf.Clamp((int)Level + 1, 1, SoilLevelMax);

            if ((int)Level < SoilLevelMax)
            {
                ChangeSoilLevel(newLevel);
                ChangeSoilCycle(CurrentCycle);
                SaveMgr.SaveRuntime?.setDirty();
            }

            ShowAllSoilLevelVisuals((SoilLevel)newLevel);
        }
        else
            ShowAllSoilLevelVisuals(SoilLevel.Slight);

        isDone = false;
    }

    public virtual void ClearSoil()
    {
        if (Level != SoilLevel.None)
            ChangeSoilLevel((int)SoilLevel.None);

        // The cycle is stamped and the save marked dirty even when the chore was already clean.
        ChangeSoilCycle(CurrentCycle);
        SaveMgr.SaveRuntime?.setDirty();

        HideAllSoilLevelVisuals();

        MakeUnavailable();

        isDone = true;
        onChoresDone?.Invoke(this);
    }

    #region iSaveBlob implementation

    protected ChoresSaveData save => SaveBlob as ChoresSaveData;
    public override iTinyBlob createBlob() => new ChoresSaveData(this);
    /// <summary>
    /// Level and LastCycle read the blob directly and need a ChoresSaveData to be present.
    /// </summary>
    protected SoilLevel Level => (SoilLevel)save.soilLevel;
    protected virtual void ChangeSoilLevel(int value) => save.soilLevel = (uint)value;
    protected uint LastCycle => save.lastSoilCycle;
    protected virtual void ChangeSoilCycle(uint value) => save.lastSoilCycle = value;

    #endregion

    protected override string getStamp() => "[CareActivity Chores] ";

    public override string stringify()
    {
        var content = base.stringify();

        content += "\n[CHORES]";

        if (save != null)
        {
            content += "\nsave.lastSoilCycle? " + save.lastSoilCycle;
            content += $"\nsave.soilLevel? {save.soilLevel} ({(SoilLevel)save.soilLevel})";
        }

        content += "\nsoilLevelMax? " + SoilLevelMax;
        content += "\ncurrentCycle? " + CurrentCycle;
        content += "\n--";
        content += "\nisDone? " + isDone;

        return content;
    }
}
