using UnityEngine;

/// <summary>
/// World object a tiny can find and interact with. While findable it may express (show the
/// player it has something to offer): expression starts and stops as MustExpress changes.
/// </summary>
public class OisterTouchable : OisterBase
{
    bool _findable = true;
    bool _expressing;
    string _sanity = string.Empty;
    BrainCritterTiny _finder;

    public bool IsFindable() => _findable;

    public void SetFindable(bool findable)
    {
        bool changed = findable != _findable;
        _findable = findable;
        if (changed)
        {
            ReactFindableStateChange();
        }
        ReevalExpressivity();
    }

    /// <summary>
    /// Findable just changed.
    /// </summary>
    protected virtual void ReactFindableStateChange()
    {
    }

    /// <summary>
    /// The selected tiny came near (found) or went away (unfound).
    /// </summary>
    protected virtual void FoundBySelection(BrainBase brain)
    {
    }

    protected virtual void UnfoundBySelection(BrainBase brain)
    {
    }

    /// <summary>
    /// Found while findable and its box overlaps the box of the selected tiny.
    /// </summary>
    protected override void oisterUpdate()
    {
        base.oisterUpdate();
        var tiny = TinySelector.instance != null ? TinySelector.instance.getCurrentTiny() : null;
        setFinder(IsFindable() && tiny != null && tiny.bbox != null && isTouching(tiny.bbox) ? tiny : null);
    }

    /// <summary>
    /// The interaction box of its buildable, else the box or collider the object holds.
    /// </summary>
    bool isTouching(BoundingBoxBounds tinyBox)
    {
        var buildable = GetComponentInParent<OisterBuildable>();
        var box = buildable != null ? buildable.getBbox() : GetComponent<BoundingBoxBounds>();
        if (box != null) return box.isUsable() && tinyBox.overlaps(box);
        var collider = GetComponent<Collider2D>();
        return collider != null && tinyBox.overlaps(collider.transform, collider.bounds);
    }

    /// <summary>
    /// Tells the finder that goes and the one that comes; the tiny interacts with the first
    /// touchable that found it and still does.
    /// </summary>
    void setFinder(BrainCritterTiny tiny)
    {
        if (tiny != _finder)
        {
            if (_finder != null)
            {
                if (_finder.found == this) _finder.found = null;
                UnfoundBySelection(_finder);
            }
            _finder = tiny;
            if (tiny != null) FoundBySelection(tiny);
        }
        if (tiny != null && tiny.found == null) tiny.found = this;
    }

    /// <summary>
    /// The tiny starts the first action offered and not disabled ("" when none).
    /// </summary>
    public void Interact(BrainBase brain)
    {
        StartInteraction(brain, SolveInteractableInput().getFirstEnabled());
    }

    /// <summary>
    /// The actions the object offers a tiny now (see SolveInteractableInput).
    /// </summary>
    protected readonly InteractableInput interaction = new InteractableInput();

    /// <summary>
    /// Works out the actions offered; overrides set theirs on interaction.
    /// </summary>
    protected virtual InteractableInput SolveInteractableInput() => interaction;

    /// <summary>
    /// The state changed: the offered actions are worked out again.
    /// </summary>
    public void ReevalIInput()
    {
        SolveInteractableInput();
    }

    /// <summary>
    /// A tiny starts the interaction named action with this object.
    /// </summary>
    public virtual void StartInteraction(BrainBase brain, string action)
    {
    }

    /// <summary>
    /// Conditions of the interaction; null when there is none.
    /// </summary>
    protected virtual DalteLix.Tico.Ticond[] GetTiconds() => null;

    protected bool AreTicondsSatisfied()
    {
        var ticonds = GetTiconds();
        if (ticonds == null || ticonds.Length == 0)
        {
            return true;
        }
        return DalteLix.Tico.TicoUtility.ConditionsAreSatisfied(ticonds);
    }

    // expressivity

    protected virtual bool MustExpress() => IsReadyDelayed && IsFindable();

    protected void ReevalExpressivity()
    {
        bool express = MustExpress();
        if (express == _expressing)
        {
            return;
        }
        _expressing = express;
        if (express)
        {
            OnExpressingStart();
        }
        else
        {
            OnExpressingStop();
        }
    }

    protected virtual void OnExpressingStart()
    {
    }

    protected virtual void OnExpressingStop()
    {
    }

    protected override void reactDematerialize()
    {
        base.reactDematerialize();
        setFinder(null);
        if (_expressing)
        {
            _expressing = false;
            OnExpressingStop();
        }
    }

    // sanity

    /// <summary>
    /// Lists the states the object needs (see sanityAppendState).
    /// </summary>
    protected virtual void evalSanityCheck()
    {
    }

    protected void sanityAppendState(string label, bool state)
    {
        _sanity += stringifyFormatStatus(state, label);
    }

    protected void sanityAppend(string issue)
    {
        _sanity += "\n" + issue;
    }

    public override string stringify()
    {
        _sanity = string.Empty;
        evalSanityCheck();
        return base.stringify()
            + stringifyFormatStatus(_findable, "findable")
            + stringifyFormatStatus(_expressing, "expressing")
            + (string.IsNullOrEmpty(_sanity) ? string.Empty : "\n[sanity]" + _sanity);
    }
}
