/*
 * Kitchen building activity. It expresses while its kitchen has solvable recipes and drops the
 * no-content dialog once everything is found. It adds an override dialog when the base ingredient
 * is missing. Running it opens the cooking overlay for this kitchen and waits until the overlay
 * opens and then closes.
 */
using System.Collections;
using UnityEngine;

public class OisterActivityCooking : OisterActivityBuilding
{
    [Header("overlay filter")]
    public SignatureKitchen kitchen;
    [Header("dialogs")]
    [Tooltip("quand la cuisine manque de son ingredient de base")]
    public string dialog_missingBaseIngredient;

    protected override bool EvalMustExpress()
    {
        if (OverlayCooking.KitchenHasSolvables(kitchen))
        {
            return true;
        }
        return base.EvalMustExpress();
    }

    protected override bool MustDialogNoContent()
    {
        if (OverlayCooking.KitchenHasFoundAll(kitchen, false))
        {
            return false;
        }
        return base.MustDialogNoContent();
    }

    protected override void evalOverrides()
    {
        base.evalOverrides();
        // Piled after the base overrides, and skipped when the dialog uid is empty.
        if (!string.IsNullOrEmpty(dialog_missingBaseIngredient) && !kitchen.HasBaseIngredient())
        {
            pileOverrideDialog(dialog_missingBaseIngredient);
        }
    }

    protected override IEnumerator ExecBuildingActivity()
    {
        OverlayCooking oKitchen = null;
        TiniesOverlay.openOverlay(TiniesOverlays.cooking, delegate (OverlayCooking ovl)
        {
            oKitchen = ovl;
            // The kitchen is assigned inside the callback, before the waits below can see the
            // overlay.
            oKitchen.SetKitchen(kitchen);
        });

        yield return new WaitUntil(() => oKitchen != null);
        yield return new WaitUntil(() => oKitchen == null);
    }
}
