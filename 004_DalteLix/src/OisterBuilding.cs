using System.Collections;
using System.Collections.Generic;
using DalteLix.MagicAttributes;
using UnityEngine;

/// <summary>
/// Building whose visual shows whether its landlord tiny is present. It keeps a variant and a tint
/// in saved data and shows a popcorn bubble when the landlord arrives.
/// </summary>
public class OisterBuilding : OisterBuildable, iTiniesSavable, selnelix.save.iSaveSerializer, selnelix.save.iSaveSignature, iTiniesFacebook, fwp.industries.facebook.IFacebook {

    public Transform[] pivots;

    //
    // change the state of the building, depending on whether the tiny is present at the building or not.
    // We require a custom behavior where the building is always shown, even when the lord is there: the player must be
    // aware of the building being 'active' so that they know the tiny's status
    // this makes the reaction to tiny approaching slightly less featured than the "state_ghost" for instance
    //
    private const string _state_landlord_category = "landlord";
    /// <summary>
    /// Sub-state names toggled under the active visual state, grouped by the landlord category in
    /// setBuildingChangelingState.
    /// </summary>
    private const string _state_landlord_here = "here";
    private const string _state_landlord_not_here = "not-here";

    //
    // tintables
    [SerializeField] List<SpriteRenderer> tintables;
    /// <summary>
    /// Only SpriteRenderers whose object name ends with this suffix become tintables, for example
    /// "roof_color".
    /// </summary>
    public const string _tint_suffix = "_color";

    protected override bool isVerbose() { return base.isVerbose() || Terbosity.IsToggled( TerbositySection.village); }

    public SignatureBuilding BuildingSignature => signature as SignatureBuilding;

    //
    // tini activity
    // --will be filled at Setup time
    public OisterActivityBuilding activity;
    public bool HasActivity => activity != null;
    // --useful variant: no people => no input for tiny. the player should be able to understand tinies are supposed to be at the building.
    //  so, if the tiny isn't there, they will ignore the tiered yet whoole buillding functionality, but will have to wait, and should be
    //      able to undestand it is normal to do so
    public bool HasLandlordInPlace => HasActivity && activity.HasLandlordAssigned;
    public bool ShouldHaveLord => HasActivity && activity.KnownLandlord;

    /// <summary>
    /// True when no landlord is expected. False only when a landlord is expected but none is
    /// assigned yet.
    /// </summary>
    public bool IsLandlordReady {
        get {
            if (!ShouldHaveLord) { return true; }
            if (HasActivity && !HasLandlordInPlace) { return false; }
            return true;
        }

    }

    [SerializeField, ReadOnly] Popcorn popcorn;

    /// <summary>
    /// Variant and tint are kept in the encyclopedia blob for this signature, not in this
    /// instance's save blob. Setting either one reapplies the visual at once.
    /// </summary>
    public string Variant { get => SaveViewEncyclopedia.getBuildableBlob(signature).variant; set { SaveViewEncyclopedia.getBuildableBlob(signature).variant = value; applySavedVariant(); } }
    public int Tint { get => SaveViewEncyclopedia.getBuildableBlob(signature).tint; set { SaveViewEncyclopedia.getBuildableBlob(signature).tint = value;  applySavedTint(); } }

    protected override void build() {
        base.build();
        // if the building can have multiple instance. it must cook up a different name
        if ( BuildingSignature.canHaveMultipleInstances) { name = name + "_" + Random.Range(0, 999999).ToString(); }
    }

    protected override void validate( bool force = false) {
        base.validate(force);
        //
        // we force the mandatory substate of the visual to be active
        // this allows us to work on the prefab visual: without it set active, it is not editable
        var v = WrapperAppearanceVisual.getVisualPivot(transform);
        var state_active = v.Find("state_active");
        if ( state_active != null && !state_active.gameObject.activeSelf) { state_active.gameObject.SetActive(true); setSpecificDirty(state_active); setDirty(); }

        //
        // tintables
        if ( force || tintables == null || tintables.Count <= 0) {
            FetchTintables();
            if ( tintables.Count > 0) { setDirty(); }
        }
    }

    public override bool IsRemovable() { return false; }
    public override bool IsCustomizable() {
        // A colorizable building counts as customizable even when the base says it is not.
        if ( canBeColorized()) { return true; }

        return base.IsCustomizable();
    }

    protected override void setupInternal() {
        base.setupInternal();
        if (Preexist) { Debug.LogError("cannot use preexist building anymore", this); }
        // Subscribing here makes the visual state and the popcorn follow the landlord's arrivals
        // and departures.
        if (HasActivity) { activity.onLordPresence += reactLordPresence; }
    }

    protected override IEnumerator execDelayedSetup() {
        yield return base.execDelayedSetup();
    }

    /// <summary>
    /// Returns the first pivot whose name contains nm, in array order. Returns null with a warning
    /// when none matches.
    /// </summary>
    /// <summary>
    /// Where a tiny arriving at the building stands: the pivot named "crawler".
    /// </summary>
    public Transform getCrawlerPivot() { return getSpecificPivot("crawler"); }

    public Transform getSpecificPivot( string nm) {
        foreach( var p in pivots) {
            if ( p.name.Contains(nm)) { return p; }
        }
        Debug.LogWarning("can't find pivot "+nm);
        return null;
    }


    protected override void reactMaterialize() {
        base.reactMaterialize();
        TinyFacebook.sub(this);
    }
    protected override void reactDematerialize() {
        base.reactDematerialize();

        popcorn?.dematerialize();

        FactoriesMgr.getFactory<FactoryBuilding>().recycle(this);
    }

    protected override void validateSource(bool force) {
        base.validateSource(force);

        if ( popcorn == null || force) { popcorn = GetComponentInChildren<Popcorn>(true); if ( popcorn != null) { setDirty(); } }
        if ( force) {
            // The ghost visual must carry no colliders. This is only checked on forced validation.
            var ghostCols = transform.Find("Visual").Find("state_ghost").GetComponentsInChildren<Collider2D>(true);
            if ( ghostCols.Length > 0) { Debug.LogError("state ghost must NOT have colliders @" + this.name, this); }
        }
        if ( !HasActivity || force) { activity = GetComponentInChildren<OisterActivityBuilding>(true); if (HasActivity) { setDirty(); } }
    }

    /// <summary>
    /// Compares against the landlord actually assigned. The overload below compares against the
    /// expected tiny signature even when no one is assigned.
    /// </summary>
    public bool hasLandlordAsTarget( BrainCritterTiny tiny) {
        if ( !HasActivity) { return false; }
        if ( !activity.HasLandlordAssigned) { return false; }
        return activity.Landlord.signature.compare(tiny.signature);
    }

    public bool hasLandlordAsTarget( SignatureTiny st) {
        if ( !HasActivity) { return false; }
        return activity.TinySignature.compare(st);
    }

    void reactLordPresence( bool presence) {
        // Presence events that arrive before delayed setup are dropped, so the visual state is not
        // toggled then.
        if (!IsReadyDelayed) { return; }
        setBuildingChangelingState( presence);

        // let the lights react. yes I know it's not cool... Whatever, Easier this way.
        var lampFish = getActivity<OisterActivityLantern>();
        if ( lampFish != null) { lampFish.onBuildingCountChanged(this); }

        if (presence) {
            if ( popcorn != null && HasActivity) {
                // avoid popping the popcorn in the buildings where the tino is already understood
                var currentTiny = TinySelector.instance.getCurrentTiny();
                // The bubble is skipped when the landlord is already selected or is the current
                // tiny, since the player already sees that tiny.
                if ( !activity.Landlord.isSelected() && currentTiny != activity.Landlord) {
                    // showing the lantern.tico
                    if ( popcorn.IsReadyDelayed && !popcorn.isMaterialized()) { popcorn.materialize(); }
                    // Binding needs an assigned landlord. Without one the bubble can show unbound.
                    if (activity.HasLandlordAssigned) { popcorn.bind(activity.onPopcornBinded); }
                }
            }
        } else if ( popcorn != null) {
            // On departure the landlord is unlinked before the bubble stops.
            if ( HasActivity) { popcorn.unlinkFactoObject(activity.Landlord); }
            popcorn.stop();
        }
    }

    public override void setConstructed() {
        base.setConstructed();
        // Saved variant and tint are reapplied each time construction completes.
        applySavedVariant();
        applySavedTint();
        if ( HasActivity) { activity.onBuildingPlaced(); }
    }
    protected override void reactConstructedByPlayer() {
        base.reactConstructedByPlayer();

        //
        // Arcane Ruins fix from 2024-aug
        // as soon as the building is constructed the activity components needs to start to be used
        if ( HasActivity) { activity.linkLandlord(); }


    }

    void setBuildingChangelingState(bool hasLandlord) {
        // Presence true selects "here" and false selects "not-here", under the active state.
        var stateTarget = hasLandlord ? _state_landlord_here : _state_landlord_not_here;
        Appearance.toggleVisualState(BuildableVisualState.active.ToString(), stateTarget, _state_landlord_category);
    }

    public override void onMiomeUnloadEarly() {
        popcorn?.onMiomeUnloadEarly();
    }

    protected override void onDestroy() {
        base.onDestroy();
        FactoriesMgr.getFactory<FactoryBuilding>().destroy(this);
    }

[System.Serializable]
public class OisterBuildingSaveData: TaveBlobBase {
    public string context = string.Empty;
    public string variant = string.Empty;
    public int tintIndex;
    /// <summary>
    /// Left null by the constructor.
    /// </summary>
    public HashSet<string> connectedBuildings;
    public OisterBuildingSaveData( selnelix.save.iSaveSerializer serializer): base( serializer) {
        // expunge the global serializer ids in that specific string...
        // this is going to be used for debug purpose only
        Component c = serializer as Component;
        // Records the type and object name, for example "OisterBuilding.house_12".
        if ( c != null) { context = context + (c.GetType()) + "." + c.name; }
    }
    protected override string stringify() { return $"{base.stringify()} {context} variant:{variant} tint:{tintIndex}"; }
}

    /// <summary>
    /// The jump runs only when the popcorn is bound. A missing reactor only logs a warning, and the
    /// jump still executes.
    /// </summary>
    public void callPopcornMarker( string iso) {
        if (popcorn == null) { Debug.LogWarning(getStamp() + " building.popcorn null ?", this); return; }
        if (!popcorn.IsBinded) { return; }
        PopcornPortalReactor r = popcorn.reacPortal;
        if (r == null) { Debug.LogWarning(getStamp() + " reac null ?", this); }
        new TicoutTimelineJumpMarker() { markerIso = iso, portalReactor = r }.Execute();
    }

    // ----------------------------------
    // TINT

    void FetchTintables() {
        tintables = new List<SpriteRenderer>();
        var sprs = GetComponentsInChildren<SpriteRenderer>(true);
        foreach( var s in sprs) {
            if ( !s.transform.name.EndsWith( _tint_suffix)) { continue; }
            tintables.Add(s);
        }
    }

    void applySavedVariant() {
        var variantTarget = Variant;
        // An empty variant leaves the visual untouched.
        if (Appearance != null && !string.IsNullOrEmpty(variantTarget)) {
            Appearance.toggleVisualState(BuildableVisualState.active.ToString(), "variant-" + variantTarget, "variant");
        }
    }

    public bool hasVariants() { return BuildingSignature.variants.Length > 0; }

    /// <summary>
    /// Needs both palette colours on the signature and at least one tintable renderer.
    /// </summary>
    public bool canBeColorized() { if (!BuildingSignature.HasColors) { return false; } if ( tintables.Count <= 0) { return false; } return true; }
    
    void applySavedTint() {
        var tint = Tint;

        Color c;
        // Tint 0 means the signature default. Tint n picks palette colour n-1, so tint 1 gives the
        // first palette entry.
        if (tint == 0) { c = BuildingSignature.tintDefault; }
        else { c = BuildingSignature.palette.colors[tint - 1]; }

        foreach( var t in tintables) { t.color = c; }
    }

    // --------------------------------

    public override string stringify() {
        var s = base.stringify();
        s += stringifyFormatStatus(signature != null, "signature");
        if ( signature != null) { s += "\nsignature:" +  signature; }
        s += stringifyFormatStatus(HasActivity, "activity");
        s += stringifyFormatStatus(popcorn != null, "popcorn");

        s += stringifyFormatStatus(ShouldHaveLord, "landlord.should");
        if ( ShouldHaveLord) {
            s += stringifyFormatStatus(HasLandlordInPlace, "landlord.placed");
            s += stringifyFormatStatus( IsLandlordReady, "landlord.ready");
            if ( !IsLandlordReady && popcorn != null) { s += stringifyFormatStatus(popcorn.IsBinded, "popcorn.binded"); }
        }

        return s;
    }

    protected override void drawGizSelec() {
        base.drawGizSelec();
        Gizmos.DrawSphere(transform.position, 0.1f);
    }

    /// <summary>
    /// Linear scan over every registered building that logs each comparison. Returns null when
    /// nothing matches.
    /// </summary>
    public static OisterBuilding getBuilding(SignatureBuilding sign) {
        var e = TinyFacebook.getGroup<OisterBuilding>();
        foreach(var g in e) {

            Debug.Log("?" + g.signature + " vs " + sign);

            if ( g.signature.compare(sign)) { return g; }
        }
        return null;
    }

    public static T getActivity<T>() where T : OisterActivityBuilding {
        var e = TinyFacebook.getGroup<OisterBuilding>();
        foreach (var g in e) {
            // The Unity object bool conversion treats destroyed activities as missing. Returns the
            // first match, or null.
            if ((g.activity as T)) { return (T)g.activity; }
        }
        return default(T);
    }

    public override string stringifyOneLiner() { return base.stringifyOneLiner() + (HasActivity ? " activity:" + activity.name : string.Empty); }

    OisterBuildingSaveData save => SaveBlob as OisterBuildingSaveData;

    public override iTinyBlob createBlob() { return new OisterBuildingSaveData(this); }
}
