using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Area of the world (the 2D collider of its object) that tracks the materialized brains standing
/// in it, once a frame. The reactors on its object and its parents are told of every entry and
/// exit, after the count has changed.
/// </summary>
public class OisterAreaTracker : TiniesObjectUpdate
{
    readonly List<BrainBase> crossers = new List<BrainBase>();
    Collider2D area;
    iReactorAreaTracker[] reactors;

    public IReadOnlyList<BrainBase> Crossers => crossers;

    public int ContainsCount() => crossers.Count;

    protected override void build()
    {
        base.build();
        area = GetComponent<Collider2D>();
        reactors = GetComponentsInParent<iReactorAreaTracker>(true);
    }

    protected override void update()
    {
        base.update();
        for (int i = crossers.Count - 1; i >= 0; i--)
        {
            var brain = crossers[i];
            if (brain != null && isInside(brain)) continue;
            crossers.RemoveAt(i);
            onExit(brain);
        }
        foreach (var brain in FindObjectsByType<BrainBase>(FindObjectsSortMode.InstanceID))
        {
            if (crossers.Contains(brain) || !isInside(brain)) continue;
            crossers.Add(brain);
            onEnter(brain);
        }
    }

    protected virtual void onEnter(BrainBase brain)
    {
        foreach (var reactor in reactors) reactor.onAreaEnter(this, brain);
    }

    protected virtual void onExit(BrainBase brain)
    {
        foreach (var reactor in reactors) reactor.onAreaExit(this, brain);
    }

    bool isInside(BrainBase brain)
    {
        return area != null && brain.isMaterialized() && area.OverlapPoint(brain.position);
    }
}
