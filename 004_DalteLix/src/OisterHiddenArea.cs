/*
 * Hides an area's visuals while the selected character is inside and shows them again when it
 * leaves. Events come from two sources: selection changes reported by OisterSelectionActor, and
 * area tracker enter or exit calls, which pass the current occupant count. In animated mode the
 * animator bool "visible" is set to the opposite of inside. In hiddenTags mode the limb sprites
 * fade to transparent or opaque over 3. Limbs get the hidden tag and a pivot during validation,
 * and for hiddenTags they are handed to Appearance at setup.
 */
using UnityEngine;

/// <summary>
/// Description actor for oister areas.
/// Many eventual behaviors
/// </summary>
public class OisterHiddenArea : OisterSelectionActor, iReactorAreaTracker {
    const string TAG_HIDDEN = "hidden";
    const string animator_bool_visible = "visible";
    public enum HiddenAreaType {
        animated = 0,
        hiddenTags = 1
    }

    [Header("hidden area")]
    public HiddenAreaType areaType;
    [SerializeField]
    public AppearanceLimbsSprites limbs; // inspector
    [SerializeField]
    public FMODEmittersBridge fMODEmittersBridge;

    protected override void validateInstance(bool force ) {
        base.validateInstance(force);
        limbSetup(false);
    }

    [ContextMenu("force limb setup") ]
    void cmLimbSetup() {
        limbSetup(true);
    }
    private void limbSetup(bool force=false) {
        if (limbs == null) return;
        // Runs only when the limbs lack a pivot or tags, or when the context menu forces it.
        if (!limbs.hasPivot || !limbs.hasTags || force) {
            limbs.setTags(new string[] { TAG_HIDDEN }, force = true);
            limbs.setPivot(WrapperAppearanceVisual.getVisualPivot(transform),true);
        }
        
    }

    protected override void setupInternal() {
        base.setupInternal();
        switch(areaType) {
            // Only the tag mode gives its limbs to Appearance; animated mode relies on the
            // existing animator.
            case HiddenAreaType.hiddenTags:
                Appearance.limbs = limbs;
                break;
            case HiddenAreaType.animated:
            default:
                break;
        }
        
    }


    protected override void OnSelectionAdded() {
        toggle(true);
    }
    protected override void OnSelectionRemoved() {
        toggle(false);
    }

    /// <summary>
    /// Any count above zero counts as inside, so the state changes only at the first entry and the
    /// last exit.
    /// </summary>
    void toggle(int countInside) {
        toggle(countInside > 0);
    }

    void toggle( bool inside) {
        switch (areaType) {
            case HiddenAreaType.animated:
                Appearance.SetBool(animator_bool_visible, !inside);
                break;
            case HiddenAreaType.hiddenTags:
                if (inside) limbs.fadeTransparent(3f); else limbs.fadeOpaque(3f);
                break;
        }
    }


    public void onAreaEnter(OisterAreaTracker area , BrainBase crosser) {
        var count = area.ContainsCount();
        toggle(count);
        // A count of 1 after entering means this crosser is the first occupant, so the sound plays
        // only once per occupation.
        if (fMODEmittersBridge != null && crosser.isSelected() && count==1) fMODEmittersBridge.playLocalSfx("emitter_in");
    }

    public void onAreaExit(OisterAreaTracker area, BrainBase crosser) {
        var count = area.ContainsCount();
        toggle(count);
        if (fMODEmittersBridge != null && crosser.isSelected() && count==0) fMODEmittersBridge.playLocalSfx("emitter_in");
    }
}
