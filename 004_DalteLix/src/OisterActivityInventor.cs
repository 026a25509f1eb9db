/*
 * Inventor building activity that unlocks guardian power upgrades. It expresses while some power
 * is locked but has everything needed to unlock. Being found or unfound by the selection shows or
 * hides the fossil radar's near-inventor display. Running it plays the crafting effect and the
 * landlord's "doing" animation, unlocks the power, shows feedback and waits for the power's prompt
 * hint to close.
 */
using System.Collections;
using UnityEngine;

public class OisterActivityInventor : OisterActivityBuilding
{
    [SerializeField]
    private ParticleSystem craftingVfx;

    /// <summary>
    /// Returns the first power in powersV2 order that is still locked but has everything to unlock;
    /// it returns none when GuardianData is missing.
    /// </summary>
    private GameplayFeaturePower getAvailablePowerUpgToUnlock()
    {
        if (GuardianData.Instance == null)
        {
            return GameplayFeaturePower.none;
        }

        foreach (GuardianPowers.PowerV2 item in GuardianData.Instance.powers.powersV2)
        {
            if (!item.IsUnlocked && item.HasEverythingToUnlock)
            {
                return item.power;
            }
        }

        return GameplayFeaturePower.none;
    }

    /// <summary>
    /// False when GuardianData is missing; true for an empty power list.
    /// </summary>
    private bool AllUnlocked
    {
        get
        {
            if (GuardianData.Instance == null)
            {
                return false;
            }

            foreach (GuardianPowers.PowerV2 item in GuardianData.Instance.powers.powersV2)
            {
                if (!item.IsUnlocked)
                {
                    return false;
                }
            }
            return true;
        }
    }

    protected override bool EvalMustExpress()
    {
        if (getAvailablePowerUpgToUnlock() != GameplayFeaturePower.none)
        {
            return true;
        }
        return base.EvalMustExpress();
    }

    protected override void FoundBySelection(BrainBase brain)
    {
        base.FoundBySelection(brain);
        CommonUiMgr.instance.fossilRadar.DisplayNearInventor();
    }

    protected override void UnfoundBySelection(BrainBase brain)
    {
        base.UnfoundBySelection(brain);
        CommonUiMgr.instance.fossilRadar.HideNearInventor();
    }

    public override string stringify()
    {
        string result = base.stringify();
        GameplayFeaturePower availablePowerUpgToUnlock = getAvailablePowerUpgToUnlock();
        if (availablePowerUpgToUnlock == GameplayFeaturePower.none)
        {
            result += "\nPOWER TO UNLOCK -NONE-";
        }
        else
        {
            result = result + "\nPOWER TO UNLOCK -AVAILABLE- : " + availablePowerUpgToUnlock;
        }
        return result;
    }

    protected override IEnumerator ExecBuildingActivity()
    {
        // The power is chosen once at start; with none available the activity ends at once and
        // only the dialogs play.
        GameplayFeaturePower power = getAvailablePowerUpgToUnlock();
        if (power == GameplayFeaturePower.none)
        {
            yield break;
        }

        yield return null;
        craftingVfx.Play();
        Landlord.Appearance.SetBool("doing", value: true);
        // The "doing" animation plays for three seconds before the unlock is saved.
        yield return new WaitForSeconds(3f);
        Landlord.Appearance.SetBool("doing", value: false);
        SaveViewEvents.setPowerUpgUnlock(power);
        CommonUiMgr.instance.discoveryFeedback.callPowerUpgrade(power);

        // A five-second pause follows the upgrade feedback before the hint is opened.
        yield return new WaitForSeconds(5f);

        bool isRoutinefinished = false;
        // The hint key is "prompt_" followed by the power's enum name; its callback releases the
        // wait below.
        CommonUiMgr.instance.hints.getHint("prompt_" + power).OpenValid(delegate
        {
            isRoutinefinished = true;
        }, 1f);

        yield return new WaitUntil(() => isRoutinefinished);
    }
}
