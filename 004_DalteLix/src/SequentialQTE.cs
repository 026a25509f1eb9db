using System;
using UnityEngine;

/// <summary>
/// Its QTEs one after the other, the whole row played Repeat times. Each step tells its index
/// when it succeeds (the next one follows) or fails (the sequence stops there).
/// </summary>
public class SequentialQTE : MonoBehaviour
{
    [SerializeField]
    QTE[] steps;
    [SerializeField]
    int repeat = 1;

    public Action<int> onSubSuccess;
    public Action<int> onSubFailure;

    int current;

    public int Repeat { get => repeat; set => repeat = value; }

    /// <summary>
    /// Steps to play in all: 2 QTEs repeated 3 times give 6.
    /// </summary>
    public int GetCount() => steps.Length * repeat;

    public void Launch()
    {
        current = 0;
        launchStep();
    }

    void launchStep()
    {
        var qte = steps[current % steps.Length];
        qte.success = onStepSuccess;
        qte.failure = onStepFailure;
        qte.Launch();
    }

    void onStepSuccess()
    {
        int done = current++;
        onSubSuccess?.Invoke(done);
        if (current < GetCount())
            launchStep();
    }

    void onStepFailure()
    {
        onSubFailure?.Invoke(current);
    }
}
