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
