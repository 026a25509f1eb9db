using System.Collections;
using System.Collections.Generic;
using DalteLix.Phyla;
using DalteLix.Tico;
using UnityEngine;

/// <summary>
/// Touchable that runs an activity when a tiny interacts with it. Before a run the activity piles
/// its interruptions (evalInterruptions) and its override dialogs (evalOverrides): an override
/// dialog is said even when interrupted, an interruption stops the activity, and only with neither
/// does the activity itself (execTriggerActivity) run. ActivityEnded tells what was run.
/// </summary>
public abstract class OisterActivityTrigger : OisterTouchable
{
    static readonly List<OisterActivityTrigger> triggers = new List<OisterActivityTrigger>();

    [Tooltip("where the activity shows, and where its resident stands")]
    [SerializeField]
    protected Transform uiPosition;

    [Tooltip("what the resident expresses while the activity has something to offer")]
    [SerializeReference, SubclassSelector]
    protected Phyla _expressPhyla;

    readonly List<ActivityAction> interruptions = new List<ActivityAction>();
    readonly List<ActivityAction> overrides = new List<ActivityAction>();
    bool _executing;

    public bool IsActivityExecuting => _executing;

    protected bool IsInterrupted() => interruptions.Count > 0;

    /// <summary>
    /// Every ready activity evaluates again what it offers (the world changed); a running one
    /// only when forced.
    /// </summary>
    public static void eventEvalInteract(bool force)
    {
        foreach (var trigger in triggers.ToArray())
        {
            if (trigger == null)
            {
                triggers.Remove(trigger);
                continue;
            }
            if (!trigger.IsReadyDelayed || (trigger.IsActivityExecuting && !force))
            {
                continue;
            }
            trigger.refreshInteractivity();
        }
    }

    protected override void build()
    {
        base.build();
        triggers.Add(this);
    }

    protected override void onDestroy()
    {
        base.onDestroy();
        triggers.Remove(this);
    }

    protected override void onMiomeLinked()
    {
        base.onMiomeLinked();
        refreshInteractivity();
    }

    /// <summary>
    /// Uid under which a running activity blocks the cinematics.
    /// </summary>
    protected virtual string GetActivityCinematicBlockerUid() => "activity:" + name;

    protected virtual bool isAvailable() => IsFindable() && AreTicondsSatisfied();

    /// <summary>
    /// Prewarms, piles the interruptions again, then the overrides, then re-evaluates the expression.
    /// </summary>
    protected void refreshInteractivity()
    {
        PrewarmInteractivityCheck();
        interruptions.Clear();
        evalInterruptions();
        overrides.Clear();
        evalOverrides();
        ReevalExpressivity();
    }

    /// <summary>
    /// What the evaluations below read, worked out once before them.
    /// </summary>
    protected virtual void PrewarmInteractivityCheck()
    {
    }

    protected virtual void evalInterruptions()
    {
        if (!AreTicondsSatisfied())
        {
            interruptions.Add(new InterruptionTicond());
        }
    }

    protected void pileInterruption(string uid, bool interrupts)
    {
        if (interrupts)
        {
            interruptions.Add(new ActionInterruption(uid));
        }
    }

    protected virtual void evalOverrides()
    {
    }

    protected void pileOverrideDialog(string duid)
    {
        var dialog = new ActionDialog(duid);
        dialog.flagOverride();
        overrides.Add(dialog);
    }

    protected override bool MustExpress() => base.MustExpress() && !IsActivityExecuting;

    public override void StartInteraction(BrainBase brain, string action)
    {
        base.StartInteraction(brain, action);
        if (IsActivityExecuting || !isAvailable())
        {
            return;
        }
        StartCoroutine(execActivity());
    }

    IEnumerator execActivity()
    {
        _executing = true;
        refreshInteractivity();

        ActivityAction act = null;
        if (overrides.Count > 0)
        {
            act = overrides[0];
        }
        else if (interruptions.Count > 0)
        {
            act = interruptions[0];
        }

        string blocker = GetActivityCinematicBlockerUid();
        Terbosity.flow("activity", blocker + (act != null ? " " + act.stringify() : " run"));
        if (act != null)
        {
            yield return act.exec();
        }
        else
        {
            yield return execTriggerActivity();
        }
        _executing = false;
        Terbosity.flow("activity", blocker + " ended");

        ActivityEnded(act);
        refreshInteractivity();
    }

    /// <summary>
    /// The activity itself, when nothing interrupts or overrides it.
    /// </summary>
    protected virtual IEnumerator execTriggerActivity()
    {
        yield break;
    }

    /// <summary>
    /// act is the interruption or override that ran instead of the activity; null after the
    /// activity itself.
    /// </summary>
    protected virtual void ActivityEnded(ActivityAction act)
    {
    }

    public override string stringify()
    {
        var str = base.stringify();
        str += stringifyFormatStatus(IsActivityExecuting, "executing");
        str += stringifyFormatStatus(IsInterrupted(), "interrupted x" + interruptions.Count);
        str += stringifyFormatStatus(overrides.Count > 0, "overrides x" + overrides.Count);
        return str;
    }
}
