/*
 * Flower buildable whose growth and leaves progress live in its save blob. doEvolve advances both
 * counters, and the tiny's watering and pruning through the interactor speed growth or clear
 * leaves. refreshVisual maps the saved states onto named appearance substates and then asks the
 * interactor to re-evaluate its inputs. On materialize it registers in the facebook, injects
 * editor-made instances into the flower factory, and evolves once if already constructed. On
 * dematerialize or destroy it goes back to the same factory.
 */
using UnityEngine;

public class OisterFlower : OisterBuildable, iTiniesSavable, selnelix.save.iSaveSerializer, selnelix.save.iSaveSignature, iTiniesFacebook, fwp.industries.facebook.IFacebook {

    protected override bool isVerbose() { return base.isVerbose() || Terbosity.Construction; }

    private const string growthSubStateName = "growth";
    private const string leavesSubStateName = "leaves";

    private const string visual_parent_growth = "Flower";
    private const string visual_parent_leaves = "FlowerLeaves";

    /// <summary>
    /// growthState is capped at 4, so growth visuals run "growth-0" to "growth-4"; a growth step
    /// needs 2 evolve points.
    /// </summary>
    private const int countGrowthStates = 4;
    private const int countTravelGrowthEvolve = 2;

    /// <summary>
    /// leavesState runs from -1 (none) to 4, stepping every 3 evolves.
    /// </summary>
    private const int countLeavesStates = 4;
    private const int countTravelLeavesEvolve = 3;

    [SerializeField] OisterFlowerInteractor interactor;

    /// <summary>
    /// Null-safe: false until a blob exists, true once growth reaches the cap of 4.
    /// </summary>
    public bool IsFullyGrown { get { return save != null && save.growthState >= countGrowthStates; } }
    /// <summary>
    /// True as soon as any leaves exist (state 0 or more).
    /// </summary>
    public bool NeedPruning { get { return save != null && save.leavesState > -1; } }
    /// <summary>
    /// Unlike the two above, this reads the blob without a null check.
    /// </summary>
    public bool CanBeWatered { get { return !save.watered; } }
    protected override void build() {
        base.build();
    }
    protected override void validate( bool force = false) {
        base.validate(force);

        // The interactor must be found, since refreshVisual calls it without a null check.
        if ( interactor == null) { interactor = GetComponentInChildren<OisterFlowerInteractor>(true); if ( interactor != null) { setDirty(); } }
        if (force) { refreshVisual(); }
    }

    protected override void reactMaterialize() {
        base.reactMaterialize();

        // Turns the bounding box usable while materialized; the dematerialize path turns it off
        // again.
        getBbox().setUsable( true);

        // on preexist meaning: this has been cooked up at mirage edition time
        if (Preexist) { FactoriesMgr.getFactory<FactoryFlower>().inject( this); }

        // ? should we do that also for OisterAstral.materialize/dematerialize / and in anchor instead of "preexist"
        // 2025-04-15a - we differ. OisterFlower(s) evolves in real time. OisterAstral.(s) evol as travels syncs
        TinyFacebook.sub(this);
        // if we are loading up, we need to set up things properly
        if (signature.IsConstructed) { doEvolve(); } else { refreshVisual(); }
    }

    protected override void reactDematerialize() {
        base.reactDematerialize();
        getBbox().setUsable(false);
        FactoriesMgr.getFactory<FactoryFlower>().recycle(this);
    }

    protected override void onDestroy() {
        base.onDestroy();
        FactoriesMgr.getFactory<FactoryFlower>().destroy(this);
    }

    /// <summary>
    /// Watered adds 2 points, so growth steps at once; unwatered adds 1, so every second call. From
    /// growthEvolve 1, watering gives 3, reset to 0 and the extra point is lost.
    /// </summary>
    public void doEvolve() {
        if (save == null) { return; }

        // growth
        save.growthEvolve += save.watered ? countTravelGrowthEvolve : 1;
        if (save.growthEvolve >= countTravelGrowthEvolve) {
            save.growthEvolve = 0;
            if (save.growthState < countGrowthStates) { save.growthState++; }
        }
        // Clearing after each evolve limits one watering to a single evolve.
        save.watered = false; // watering is around a 2 cycle effect, we temper that with the evolve

        // leaves
        // #heavily-mitigated unpruned long-lived obligation 
        save.leavesEvolve++;
        // Leaves ignore watering: from -1, the first leaves (state 0) appear on the third evolve.
        if (save.leavesEvolve >= countTravelLeavesEvolve) {
            save.leavesEvolve = 0;
            if ( save.leavesState < countLeavesStates) { save.leavesState++; }
        }

        refreshVisual();
    }

    public void setWatered() {
        // Repeat watering before an evolve changes nothing and skips the redraw.
        if ( save.watered) { return; }
        save.watered = true;
        refreshVisual();
    }

    public void setPruned() {
        // No leaves, nothing to prune.
        if(save.leavesState < 0) { return; }
        // Back to -1 with counter 0, so leaves return three evolves later.
        save.resetLeaves();
        refreshVisual();
    }

    public void refreshVisual() {
        if (save == null) { return; }
        if (Appearance == null) { return; }

        // growth
        string s = string.Format("{0}-{1}", growthSubStateName, save.growthState);
        // For example, growthState 2 shows "growth-2" under "Flower".
        Appearance.toggleVisualState(visual_parent_growth, s, "");

        // leaves
        if (save.leavesState < 0) { Appearance.toggleVisualState(visual_parent_leaves); }
        else {
            // we have leaves
            s = string.Format("{0}-{1}", leavesSubStateName, save.leavesState);
            // At -1 the leaves parent is toggled with no substate name; otherwise, e.g., state 3
            // shows "leaves-3".
            Appearance.toggleVisualState(visual_parent_leaves, s, "");
        }

        // Inputs depend on the states just drawn, so they are recomputed here.
        interactor.ReevalIInput();

    }

    protected override void reactUnplace() {
        base.reactUnplace();
        // Unplacing wipes all growth, watering and leaves progress.
        save.resetData();
    }

    public override string stringifyOneLiner() {
        var s = base.stringifyOneLiner();
        if ( save != null) { s += " [" + save.stringify(false) + "]"; }
        return s;
    }
    public override string stringify() {
        var s = base.stringify();
        if ( save != null) {
            s += "\ngrowth:" + save.growthState.ToString() + " ev:" + save.growthEvolve.ToString();
            s += "\nleaves:" + save.leavesState.ToString() + " ev:" + save.leavesEvolve.ToString();
        }
        return s;
    }

    DataFlower save => SaveBlob as DataFlower;

    [System.Serializable] public class DataFlower : TaveBlobBase {
        public bool watered = false;
        public int growthState = 0, growthEvolve = 0; // growth
        /// <summary>
        /// -1 means no leaves yet.
        /// </summary>
        public int leavesState = -1, leavesEvolve = 0; // leaves -1 means not grown, other value is duh obvious
        public DataFlower( selnelix.save.iSaveSerializer serializer): base( serializer) { }
        public override void resetData() {
            base.resetData();
            watered = false;
            growthState = 0; growthEvolve = 0;
            resetLeaves();
        }
        public void resetLeaves() { leavesState = -1; leavesEvolve = 0; }
        protected override string stringify() { return $"{base.stringify()} growth({growthState}|{growthEvolve}) leaves({leavesState}|{leavesEvolve})"; }
    }
    public override iTinyBlob createBlob() { return new DataFlower(this); }

    [ContextMenu("refresh visual")]
    public void cmRefresh() { WrapperAppearance._verbose = true; refreshVisual(); WrapperAppearance._verbose = false; }

    [ContextMenu("simulate:evolve")]
    public void cmSimEvolve() { Verbosity = true; doEvolve(); }

    [ContextMenu("simulate:de-volve")]
    public void cmSimDevolve() { Verbosity = true; save.resetData(); refreshVisual(); }
}
