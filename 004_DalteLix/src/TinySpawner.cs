using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Brings a tiny of a job under a pivot (it follows the pivot), for the object it is attached to:
/// one already there when sharing is allowed, else a new one from the tiny factory.
/// </summary>
public class TinySpawner
{
    readonly string job;
    readonly Transform pivot;
    MonoBehaviour owner;

    public TinySpawner(string job, Transform pivot)
    {
        this.job = job;
        this.pivot = pivot;
    }

    public void attach(MonoBehaviour owner)
    {
        this.owner = owner;
    }

    /// <summary>
    /// onBrain gets the tiny once it is ready and there, or null when none could be had.
    /// </summary>
    public void generate(Action<BrainCritterTiny> onBrain, bool allowSharing)
    {
        BrainCritterTiny brain = allowSharing ? SignatureTiny.browse(job) : null;
        if (brain == null) brain = FactoryTiny.get().extract(job);
        if (brain == null)
        {
            onBrain(null);
            return;
        }
        brain.transform.SetParent(pivot, false);
        brain.transform.localPosition = Vector3.zero;
        owner.StartCoroutine(execReady(brain, onBrain));
    }

    IEnumerator execReady(BrainCritterTiny brain, Action<BrainCritterTiny> onBrain)
    {
        yield return new WaitUntil(() => brain.IsReadyDelayed);
        brain.materialize();
        onBrain(brain);
    }
}
