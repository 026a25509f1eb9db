/*
 * Ornament building activity. It expresses when a save exists and the village ornaments have
 * something to do. It is interrupted until the village mood feature is unlocked. Finishing its
 * first dialog unlocks that feature. Running it unlocks primed ornaments, adds their Encyclopedia
 * entries, shows feedback, marks the save dirty and rechecks achievements.
 */
using System;
using System.Collections;
using DalteLix.Displayable;
using UnityEngine;

public class OisterActivityDesignor : OisterActivityBuilding
{
    [SerializeField]
    private TicoutCallHintCardboard ticoutCallHint;

    protected override bool EvalMustExpress()
    {
        if (SaveMgr.HasSave && GlobalVillageFeatures.Instance.ornements.hasSomethingToDo())
        {
            return true;
        }

        return base.EvalMustExpress();
    }

    protected override void evalInterruptions()
    {
        base.evalInterruptions();
        if (!SaveViewEvents.IsMoodUnlocked)
        {
            // The interruption key is the feature's enum name.
            pileInterruption(GameplayFeatureVillage.villageMood.ToString(), interrupts: true);
        }
    }

    /// <summary>
    /// Reached through the base ActivityEnded once the first dialog completes. It unlocks
    /// villageMood, logs it, shows the hint and plays the jingle.
    /// </summary>
    protected override void onFeatureUnlocked()
    {
        base.onFeatureUnlocked();
        GlobalVillageFeatures.Instance.featsVillage.unlock(GameplayFeatureVillage.villageMood);
        Terbosity.flow("feature.unlock", "village.feature:" + GameplayFeatureVillage.villageMood);
        ticoutCallHint.Execute();
        FmodWrapper.sfx_jingles_village_feature();
    }

    protected override IEnumerator ExecBuildingActivity()
    {
        yield return null;
        // unlockPrimed runs only when hasSomethingToDo is true, because of the short-circuit.
        if (GlobalVillageFeatures.Instance.ornements.hasSomethingToDo() && GlobalVillageFeatures.Instance.ornements.unlockPrimed())
        {
            injectNewOrnements();
            yield return null;
            CommonUiMgr.instance.discoveryFeedback.callUnlockOrnament();
            yield return null;
            SaveMgr.SaveActive.setDirty("ornements.unlocked");
            TiniesAchievements.Instance?.checkAll();
        }
    }

    /// <summary>
    /// Walks the VillageOrnement values from index 1, skipping the first. For each flag set in the
    /// unlocked mask, it adds three ornament identities numbered by i - 1 with two digits. Example:
    /// i = 1 gives "garland-00", "mobile-00" and "lamp-00".
    /// </summary>
    private void injectNewOrnements()
    {
        VillageOrnement unlocked = GlobalVillageFeatures.Instance.ornements.getUnlocked();
        Array values = Enum.GetValues(typeof(VillageOrnement));
        for (int i = 1; i < values.Length; i++)
        {
            if ((unlocked & (VillageOrnement)values.GetValue(i)) == VillageOrnement.none)
            {
                continue;
            }

            TinyIdentity identity = default(TinyIdentity);
            identity.meta = MetaType.ornament;
            identity.sub = "garland-" + (i - 1).ToString("00");
            Encyclopedia.Instance.AddItemByIdentity(identity);
            identity.sub = "mobile-" + (i - 1).ToString("00");
            Encyclopedia.Instance.AddItemByIdentity(identity);
            identity.sub = "lamp-" + (i - 1).ToString("00");
            Encyclopedia.Instance.AddItemByIdentity(identity);
        }
    }

    public override string stringify()
    {
        string result = base.stringify();
        if (SaveMgr.HasSave)
        {
            result += stringifyFormatStatus(GlobalVillageFeatures.Instance.ornements.hasSomethingToDo(), "save.ornements: primed for unlock");
            result = result + "\nsave.ornements:" + GlobalVillageFeatures.Instance.ornements.stringify();
        }
        return result;
    }
}
