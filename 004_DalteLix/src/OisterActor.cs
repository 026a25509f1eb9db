using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Object of the world that acts on the brains of type T standing in its area (the
/// OisterAreaTracker of its object or its children): targets are added and removed as they come
/// and go, and each update acts on every target it can act on.
/// </summary>
public abstract class OisterActor<T> : OisterBase where T : BrainBase
{
    readonly List<T> targets = new List<T>();
    OisterAreaTracker area;

    protected override void build()
    {
        base.build();
        area = GetComponentInChildren<OisterAreaTracker>(true);
    }

    protected bool Contains(Predicate<T> match) => targets.Exists(match);

    protected override void update()
    {
        base.update();
        oisterUpdate();
    }

    protected virtual void oisterUpdate()
    {
        for (int i = targets.Count - 1; i >= 0; i--)
        {
            var target = targets[i];
            if (target != null && area.Crossers.Contains(target)) continue;
            targets.RemoveAt(i);
            OnTargetRemoved(target);
        }
        foreach (var crosser in area.Crossers)
        {
            if (crosser is T target && !targets.Contains(target))
            {
                targets.Add(target);
                OnTargetAdded(target);
            }
        }
        foreach (var target in targets.ToArray())
        {
            if (CanActOn(target)) ActOn(target);
        }
    }

    /// <summary>
    /// Once gone, the targets are forgotten: they come back as new ones.
    /// </summary>
    protected override void reactDematerialize()
    {
        base.reactDematerialize();
        targets.Clear();
    }

    protected virtual void OnTargetAdded(T target)
    {
    }

    protected virtual void OnTargetRemoved(T target)
    {
    }

    protected abstract bool CanActOn(T target);

    protected abstract void ActOn(T target);
}
