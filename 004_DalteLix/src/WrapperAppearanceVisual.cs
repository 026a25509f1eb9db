using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Appearance made of visual states: the children "state_NAME" of the visual pivot, one shown at
/// a time. Inside a state (or a plain child of the visual), sub-states are siblings, grouped under
/// a child named after their category when one is given, one shown at a time.
/// </summary>
public class WrapperAppearanceVisual : WrapperAppearance
{
    public const string state_prefix = "state_";

    /// <summary>
    /// The limbs that fade, when the owner has some.
    /// </summary>
    public AppearanceLimbsSprites limbs;

    readonly List<Transform> states = new List<Transform>();
    Transform activeState;

    public WrapperAppearanceVisual(Component owner) : base(owner)
    {
    }

    /// <summary>
    /// The pivot of the state shown last; null before any toggle or after a state without visual.
    /// </summary>
    public Transform ActiveStatePivot => activeState;

    public bool HasStates => states.Count > 0;

    /// <summary>
    /// Gathers the visual; returns null when the owner has no visual pivot.
    /// </summary>
    public WrapperAppearanceVisual setup()
    {
        if (!gather())
        {
            return null;
        }
        states.Clear();
        for (int i = 0; i < pivot.childCount; i++)
        {
            var child = pivot.GetChild(i);
            if (child.name.StartsWith(state_prefix))
            {
                states.Add(child);
            }
        }
        return this;
    }

    Transform getState(string state)
    {
        foreach (var s in states)
        {
            if (s.name == state_prefix + state)
            {
                return s;
            }
        }
        return pivot != null ? pivot.Find(state) : null;
    }

    /// <summary>
    /// Shows the state and hides the other ones; a state without visual hides them all. A plain
    /// child of the visual (not a "state_") is shown with none of its sub-states.
    /// </summary>
    public void toggleVisualState(string state)
    {
        var target = getState(state);
        log("state " + state + (target == null ? " (no visual)" : string.Empty));
        if (target == null || states.Contains(target))
        {
            foreach (var s in states)
            {
                s.gameObject.SetActive(s == target);
            }
            activeState = target;
        }
        else
        {
            target.gameObject.SetActive(true);
            foreach (Transform sub in target)
            {
                sub.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Shows the state, and inside it the sub-state among its siblings.
    /// </summary>
    public void toggleVisualState(string state, string subState)
    {
        toggleVisualState(state, subState, string.Empty);
    }

    /// <summary>
    /// Shows the state, and inside it the sub-state among the children of its category.
    /// </summary>
    public void toggleVisualState(string state, string subState, string category)
    {
        toggleVisualState(state);
        var target = getState(state);
        if (target == null)
        {
            return;
        }
        var group = string.IsNullOrEmpty(category) ? target : target.Find(category);
        if (group == null)
        {
            log("no category " + category + " in " + state);
            return;
        }
        if (group.Find(subState) == null)
        {
            log("no sub-state " + subState + " in " + state + "/" + category);
            return;
        }
        group.gameObject.SetActive(true);
        for (int i = 0; i < group.childCount; i++)
        {
            var child = group.GetChild(i);
            child.gameObject.SetActive(child.name == subState);
        }
    }

    public override string stringify()
    {
        return base.stringify() + " states x" + states.Count
            + " active:" + (activeState != null ? activeState.name : "-none-");
    }
}
