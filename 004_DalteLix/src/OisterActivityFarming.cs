/*
 * Farming building activity that offers only its first dialog. It finds the grow slots under its
 * root and forwards landlord presence to each slot. Once the first dialog has played, it
 * interrupts itself and hides from finding.
 */
using System.Collections;
using UnityEngine;

public class OisterActivityFarming : OisterActivityBuilding
{
    [Header("farmables")]
    [SerializeField]
    private OisterGrowSlot[] slots;

    protected override void validateSource(bool force)
    {
        base.validateSource(force);
        // Rescans when no slots are stored or when forced, and marks itself dirty only if the scan
        // found some.
        if (slots == null || slots.Length == 0 || force)
        {
            slots = base.transform.root.GetComponentsInChildren<OisterGrowSlot>(includeInactive: true);
            if (slots.Length != 0)
            {
                setDirty("", false);
            }
        }
    }

    protected override void reactLordPresence(bool presence)
    {
        base.reactLordPresence(presence);
        foreach (OisterGrowSlot slot in slots)
        {
            slot.reactBuildingPlaced(presence);
        }
    }

    protected override void evalInterruptions()
    {
        base.evalInterruptions();
        if (HasPlayedFirst())
        {
            pileInterruption("already talked", true);
            SetFindable(false);
        }
    }
    /// <summary>
    /// Replaces the base overrides entirely, so the prologue and no-content dialogs are never piled
    /// here.
    /// </summary>
    protected override void evalOverrides()
    {
        if (!HasPlayedFirst())
        {
            pileOverrideDialog(building.BuildingSignature.dialog_activity.stump_activity_first);
        }
    }

    protected override IEnumerator ExecBuildingActivity()
    {
        yield return null;
        // Hides the building once the activity has run.
        SetFindable(false);
    }

    protected override void ActivityEnded(ActivityAction act)
    {
        base.ActivityEnded(act);
    }
}
