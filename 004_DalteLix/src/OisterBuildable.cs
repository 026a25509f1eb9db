/*
 * Handles one placeable object through its whole life. It is loaded by identity from a factory,
 * made visible, set on a preset slot, then built either at once or after its construction
 * animation, and later removed again. Every visual change goes through the VState setter, which
 * also switches the interaction box on or off. Finishing construction records it in the save blob,
 * unlocks dependencies, checks achievements and notifies the construction manager. Unplace
 * reverses this: it hides the object, frees its slot and clears the saved state, with _unplacing
 * blocking a second call while that runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using fwp.industries.facebook;
using UnityEngine;
using UnityEngine.Playables;


public class OisterBuildable : OisterBase, iTiniesFactoryObject, IFacebook {
    /// <summary>
    /// Reads through signature, so signature must be assigned before any UI asks for the name.
    /// </summary>
    public string UiName { get { return signature.ui.DisplayNameLocalized; } }

    public SignatureBuildable signature;

    [Tooltip("bbox for interactions")]
    [SerializeField]
	private BoundingBoxBounds bbox;
    /// <summary>
    /// Optional; getDecoratorCursorBox falls back to bbox when this is left empty.
    /// </summary>
    [SerializeField]
    [Tooltip("bbox used for decorator cursor")]
    private BoundingBoxBounds bboxCursor;
    public BoundingBoxBounds getBbox() { return bbox; }

    public bool HasBbox { get { return bbox != null ; } }
    /// <summary>
    /// Both bounds read bbox directly, so check HasBbox first when the box may be unassigned.
    /// </summary>
    public Bounds RelativeBounds { get { return bbox.bbLocal; } }
    public Bounds AbsoluteBounds { get { return bbox.bbWorld; } }

    /// <summary>
    /// Only read when the ghost state is applied; setStateGhosting writes it before setting VState
    /// so the setter sees the new value.
    /// </summary>
    [SerializeField]
    [ReadOnly]
    bool hasValidPosition;
    [SerializeField]
    [ReadOnly]
    BuildableVisualState _vState;

    [Tooltip("where merlie is teleported on constructed")]
    public Transform onPlacedSpawn;

	/// <summary>
	/// Setter only: reads use _vState. It materializes first so Appearance exists, then switches
	/// the appearance to the enum name. Ghost adds a sub-state of "valid" or "notallowed", and
	/// active raises the Visible animator bool. The last step makes the object findable only in the
	/// active state.
	/// </summary>
	BuildableVisualState VState {
        set {
            if (!isMaterialized()) materialize();
            _vState = value;
            Appearance.toggleVisualState(_vState.ToString());
            switch (_vState) {
                case BuildableVisualState.ghost:
                    var stghost = hasValidPosition ? "valid" : "notallowed";
                    Appearance.toggleVisualState(BuildableVisualState.ghost.ToString(), stghost);
                    break;
                case BuildableVisualState.active:
                    if (HasVisibleAnim)
                        Appearance.SetBool(anim_visible, true);
                    break;
            }
            setFindable(_vState == BuildableVisualState.active);
        }
    }

    /// <summary>
    /// Buildings never use the Visible animation; other objects use it only if their appearance has
    /// an animator.
    /// </summary>
    bool HasVisibleAnim { get { return !IsBuilding && Appearance.HasAnimator; } }

    /// <summary>
    /// True once construction has started, both while it runs and after it ends.
    /// </summary>
    public bool IsConstructionBusy {
        get {
            if (IsStateConstructing) return true;
            if (IsStateConstructed) return true;
            return false;
        }
    }
    public bool IsStateConstructing { get { return _vState == BuildableVisualState.constructing; } }
    public bool IsStateConstructed { get { return _vState == BuildableVisualState.active; } }

    public bool IsBuilding { get { return Is(MetaType.building); } }

    public bool Is(MetaType meta) {
        return signature.isMeta(meta);
    }

    public virtual bool IsRemovable() {
        return !(this is OisterBuilding);
    }

    public virtual bool IsCustomizable() {
        return false;
    }

    public string GetCandidateName() {
        return signature.IdentitySub;
    }

    [SerializeField]
    protected DataAchievement[] achievements;

    protected override bool isVerbose() { return base.isVerbose() || Terbosity.IsToggled(TerbositySection.construction); }
    //---------------
    public override string GetSerialUid() {
        // Takes the buffered serial first and builds a new one only when that comes back null or
        // empty.
        string out_serial = serial.GetSUIDBuffered(false);
        if (string.IsNullOrEmpty(out_serial)) {
            out_serial = RegenBuildingSerial();
        }

        return out_serial;
    }
    private string RegenBuildingSerial() {
        // Fixes the miome and makes a new suffix before rebuffering, so the result differs from
        // the empty one just seen.
        serial.miome = "village_common";
        serial.regenSuffix();
        return serial.GetSUIDBuffered(true);
    }




    //----------------

    protected override void build() {
        base.build();
        // The object name becomes meta and sub identity joined by an underscore, for example
        // building_farm.
        name = string.Format("{0}_{1}", signature.IdentityMeta, signature.IdentitySub);

        if (signature.IsCodex) {
            // Codex entries are moved to y = -1000, keeping x and z.
            transform.position = new Vector3(transform.position.x, -1000, transform.position.z);
        }


        // Also subscribed again in reactMaterialize, so the object is registered after both build
        // and each rematerialize.
        TinyFacebook.sub(this);

    }

    protected override void setupInternal() {
        base.setupInternal();
        // Going through the setter materializes the object and turns findability off from the
        // start.
        VState = BuildableVisualState.hidden;
    }


    private const string anim_visible = "Visible";

    public void doAchievementCheck() {
        foreach (DataAchievement achievement in achievements) {
            // Null entries in the inspector array are skipped, and nothing is checked if there is
            // no achievements instance.
            if (achievement == null) continue;
            TiniesAchievements.Instance?.check(achievement);
        }
    }
    //---------------
    public BoundingBoxBounds getDecoratorCursorBox() {
        if (bboxCursor != null) return bboxCursor;
        return getBbox();
    }
    public void setFindable(bool findable) {
        bbox.setUsable(findable);
    }

    /// <summary>
    /// Set by Unplace and cleared when execUnplace ends or the object dematerializes. While it is
    /// set, DoDecoratorOverlap always returns false.
    /// </summary>
    bool _unplacing;
    public bool DoDecoratorOverlap(Vector2 position) {
        if (_unplacing) return false;
        var decoCursorBox = getDecoratorCursorBox();
        if (decoCursorBox == null) return false;
        // When no cursor box is set, this is the bbox flag that setFindable toggles, so hidden,
        // ghost and constructing objects never overlap.
        if (!decoCursorBox.isUsable()) return false;
        return decoCursorBox.contains(position);
    }

    protected override void reactMaterialize() {
        base.reactMaterialize();
        TinyFacebook.sub(this);
    }
    protected override void reactDematerialize() {
        // Writes the field rather than the setter, because the setter would materialize the object
        // again while it is being dematerialized.
        _vState = BuildableVisualState.hidden;
        _unplacing = false;
        base.reactDematerialize();
    }

    public void setStateGhosting(bool validPosition = true) {
        hasValidPosition = validPosition;
        VState = BuildableVisualState.ghost;
        setFindable(false);
    }

    public void setStateHidden() {
        VState = BuildableVisualState.hidden;
    }

    //---------------
    public void setConstructing() {
        VState = BuildableVisualState.constructing;

        // The director is looked up after the state change and may be null;
        // WaitForEndOfConstruction handles that case.
        var animPlayer = Appearance.ActiveStatePivot.GetComponent<PlayableDirector>();
        StartCoroutine(WaitForEndOfConstruction(animPlayer));
    }
    /// <summary>
    /// A director with a non-zero duration is waited on until its time reaches the end. Without a
    /// director, buildings wait 0.65 s and others don't wait at all. Every path then waits for
    /// IsReadyDelayed and one more frame before finishing construction and calling the player hook.
    /// </summary>
    IEnumerator WaitForEndOfConstruction(PlayableDirector animPlayer) {
        if (animPlayer != null) {
            if (animPlayer.duration != 0) {
                yield return new WaitUntil(() => animPlayer.time >= animPlayer.duration);
            }
        }else if (IsBuilding) {
            yield return new WaitForSeconds(0.65f);
        }
        yield return new WaitUntil(() => IsReadyDelayed);
        yield return null;
        setConstructed();
        reactConstructedByPlayer();
    }

    protected virtual void reactConstructedByPlayer() { }


    /// <summary>
    /// Called on instant placement and at the end of the construction coroutine. The save flag and
    /// dirty mark are written only the first time, but dependencies, achievements and the manager
    /// run on every call.
    /// </summary>
    public virtual void setConstructed() {
        Terbosity.flow("buildable", name+":construct-ed");
        VState = BuildableVisualState.active;
        setFindable(true);

        var sv = SaveViewEncyclopedia.getBuildableBlob(signature);
        if (!sv.constructed) {
            sv.constructed = true;
            SaveMgr.SaveActive.setDirty("buildling:"+signature);
        }
        signature.unlockDependencies();
        doAchievementCheck();
        TiniesConstructionManager.instance.onSomethingConstructed(this);
    }

    public void Unfocus() {
        dematerialize();
    }
    //---------------
    public void Unplace() {
        // Only an active object can be removed; a call during a running removal is ignored.
        if (!IsStateConstructed) {
            Debug.LogError("don't call unplace on unconstructed buildlings");
            return;
        }
        if (_unplacing) return;
        _unplacing = true;
        StartCoroutine(execUnplace());
    }
    /// <summary>
    /// Ends when base layer 0 reports the named state, or after 2 seconds, so a missing state
    /// cannot block the caller. It returns at once when there is no Visible animation.
    /// </summary>
    public IEnumerator execWaitVisibleAnim(bool visible) {
        if (!HasVisibleAnim) yield break;
        var state = visible ? anim_state_visible : anim_state_hidden;
        float limit = Time.time + 2;
        var animator = Appearance.getAnimator();
        yield return new WaitUntil(() => Time.time > limit || animator.GetCurrentAnimatorStateInfo(0).IsName(state));
    }

    const string anim_state_visible = "visible";
    const string anim_state_hidden = "hidden";

    void skipPopAnim() {
        if (!HasVisibleAnim) return;
        var animator = Appearance.getAnimator();
        animator.Play(anim_state_visible);
        // Update(0) applies the jump in the same frame, so an instant placement shows the final
        // pose without the pop-in animation.
        animator.Update(0);
    }

    protected virtual void reactUnplace() {

    }

    public void reactSlotPlacement(ConstructionPresetPosition newSlot) {
        // Buildings are skipped because FetchSlot takes their preset from their identity, not from
        // a saved index.
        if (signature.IdentityMeta == MetaType.building) return;

        // A null slot is stored as -1, which FetchSlot and execUnplace read as unplaced.
        var slot = newSlot == null ? -1 : newSlot.Index;
        var sv = SaveViewEncyclopedia.getBuildableBlob(signature);
        sv.slot = slot;
        SaveMgr.SaveActive.setDirty("buildable.slot@"+slot);
    }


    public override string stringifyOneLiner() {
        var me = base.stringifyOneLiner();
        if (HasBbox) me += " +BBOX";
        else me += " -BBOX";
        return me;
    }

    /// <summary>
    /// Non-buildings use the saved index: -1 gives null, and an index past the end logs an error.
    /// For example, with 3 slots, index 2 returns slots[2] and index 3 returns null.
    /// </summary>
    public ConstructionPresetPosition FetchSlot() {

        if (signature.IdentityMeta==MetaType.building) {
            return TiniesConstructionManager.instance.presets.getBuildingPreset(signature.Identity);
        }

        var sv = SaveViewEncyclopedia.getBuildableBlob(signature);
        if (sv.slot < 0) return null;

        var presets = TiniesConstructionManager.instance.presets;
        var slots = presets.getSlots(signature.IdentityMeta);
        if(slots==null) {
            Debug.LogError("no slots <"+signature.IdentityMeta+">");
            return null;
        }
        if (sv.slot >= slots.Length) {
            Debug.LogError("wrong index #" + sv.slot + " saved for x"+slots.Length+" possible slots <" + signature.IdentityMeta + ">");
            return null;
        }

        return slots[sv.slot];
    }

    /// <summary>
    /// The first callback keeps the element if it is an OisterBuildable, and the second marks that
    /// the factory answered. If request throws, the factory times out or the element is of the
    /// wrong type, onFetched gets null. On success the object is materialized before it is handed
    /// over.
    /// </summary>
    public static IEnumerator execLoad(TinyIdentity id, Action<OisterBuildable> onFetched) {
        OisterBuildable buildable = null;
        bool token = false;
		try {
            GuardianFactory.Instance.request(id, (elmt) => {
                buildable = elmt as OisterBuildable;
                if (buildable == null) {
                    Debug.LogError("no building return by facto for id: " + id);
                    return;
                }
            }, (g) => token = true);
        }catch (Exception e) {
            Debug.LogException(e);
            onFetched?.Invoke(null);
            yield break;
        }

        // Real time is used so that a paused or slowed timeScale does not stretch the 15 s limit.
        float limit = Time.realtimeSinceStartup + load_timeout; 
        yield return new WaitUntil(()=> token || Time.realtimeSinceStartup>limit);
        
        if (!token) {
            Debug.LogError("buildable.load: factory didn't answer within "+load_timeout+"s for id: "+id);
            onFetched?.Invoke(null);
            yield break;
        }
        if(buildable==null) {
            Debug.LogError("buildable.load: nothing loaded for id: " + id);
            onFetched?.Invoke(null);
            yield break;
        }

        if (!buildable.isMaterialized()) {
            buildable.materialize();
        }
        onFetched?.Invoke(buildable);
    }

    public const float load_timeout = 15f;
    public static IEnumerator execPlace(TinyIdentity id, bool instant, Action<OisterBuildable> onPresence = null) {
        OisterBuildable target = null;

        // Runs execLoad inside this coroutine, so target is set before the next line runs.
        yield return execLoad(id, (o)=>target=o);

        if(target == null) {
            Debug.LogError("place: can't load buildable " + id);
            onPresence?.Invoke(null);
            yield break;
        }
        yield return new WaitUntil(() => target.IsReadyDelayed); 
        yield return new WaitUntil(()=> target.isMaterialized()  );

        var preset = target.FetchSlot();
        // A missing slot is only logged; the object is still built and reported, just without a
        // position change.
        if (preset == null) Debug.LogError(" /! no slot for "+target);
        else preset.placeTo(target);

		if (instant) {
			target.setConstructed();
            target.skipPopAnim();
		}
		else {
			target.setConstructing();
		}
        // onPresence gets null only when loading failed; otherwise it gets the object right after
        // construction starts or ends.
        onPresence?.Invoke(target);
    }

    /// <summary>
    /// The object becomes unfindable before the hide animation, so it can't be picked while it
    /// fades. The slot is then freed, the saved slot reset to -1 and constructed cleared. After
    /// that come the runtime save mark, the subclass hook and dematerialize, in that order.
    /// </summary>
    IEnumerator execUnplace() {
        setFindable(false);
        if(HasVisibleAnim){
            Appearance.SetBool(anim_visible, false);
            yield return execWaitVisibleAnim(false);
        }
        VState = BuildableVisualState.hidden;

        var sv = SaveViewEncyclopedia.getBuildableBlob(this.signature);
        if (sv.slot > -1) {
            var preset = TiniesConstructionManager.instance?.presets.get(this.signature.IdentityMeta, sv.slot);
            preset?.unplace();
            sv.slot = -1;
        }

        sv.constructed = false;

        SaveMgr.SaveRuntime.setDirty(this.signature.IdentitySub + ".removed");
        reactUnplace();
        dematerialize();

		OisterActivityTrigger.eventEvalInteract(false);

        // reactDematerialize has already cleared the flag during dematerialize; this clears it
        // again at the end.
        _unplacing = false;
    }
}

/// <summary>
/// Base for components placed under a buildable. IsPlaced is true only while that parent is in the
/// active state.
/// </summary>
public abstract class OisterBuildableMember : OisterTouchable {
    [SerializeField]
    protected OisterBuildable buildable;

    public bool IsPlaced { get { return buildable != null && buildable.IsStateConstructed; } }

    protected override void build() {
        base.build();
    }

    protected override void validate(bool force = false) {
        base.validate(force);
        // Searches the parents only when the reference is empty or a forced validation runs, and
        // marks the component dirty if no parent buildable is found.
        if (buildable == null || force) {
            buildable = GetComponentInParent<OisterBuildable>();
            if (buildable == null) setDirty("");
        }
    }
}
