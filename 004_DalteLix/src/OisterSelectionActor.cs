/*
 * Turns the target set of OisterActor into selection events. Each update checks whether any
 * contained brain is the one the selector returns and calls OnSelectionAdded or OnSelectionRemoved
 * only when that answer changes. The target hooks and ActOn are sealed, so subclasses react only
 * through these two methods.
 */
using UnityEngine;

public abstract class OisterSelectionActor : OisterActor<BrainBase> {

    bool containsSelection;
    protected override void reactDematerialize() {
        base.reactDematerialize();
        // Reset so that, after the object is materialized again, a selection already inside
        // triggers OnSelectionAdded on the first update.
        containsSelection = false;
    }

    protected override bool CanActOn(BrainBase brain) {
        return true;
    }
    protected sealed override void OnTargetAdded(BrainBase brain) {
        base.OnTargetAdded(brain);
    }

    protected sealed override void OnTargetRemoved(BrainBase brain) {
        base.OnTargetRemoved(brain);
    }

    protected override void oisterUpdate() {
        base.oisterUpdate();

        var last = containsSelection;
        // Comparing with the previous value fires each event once per change, not once per frame.
        containsSelection = Contains(IsSelection);
        if (containsSelection != last) {
            if (containsSelection) OnSelectionAdded();
            else OnSelectionRemoved();
        }
    }

    bool IsSelection(BrainBase brain) {
        return TinySelector.instance.getFromControllablesQueue<BrainBase>() == brain;
    }

    protected virtual void OnSelectionAdded() { 
    }
    protected virtual void OnSelectionRemoved() { 
    }

    protected sealed override void ActOn(BrainBase brain) {

    }
}
