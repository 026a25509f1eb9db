using System.Collections;
using DalteLix.Phyla;
using UnityEngine;

/// <summary>
/// Capacity of a tiny to express something (see Phyla), until stopped or for a given time.
/// </summary>
public class KappaToExpress : MonoBehaviour
{
    [SerializeReference, ReadOnly]
    Phyla expression;
    Coroutine timer;

    /// <summary>
    /// Replaces what was expressed. A duration of 0 lasts until Stop.
    /// </summary>
    public void Express(Phyla phyla, float duration = 0f)
    {
        Stop();
        expression = phyla;
        if (duration > 0f)
        {
            timer = StartCoroutine(execStopAfter(duration));
        }
    }

    IEnumerator execStopAfter(float duration)
    {
        yield return new WaitForSeconds(duration);
        timer = null;
        Stop();
    }

    public void Stop()
    {
        if (timer != null)
        {
            StopCoroutine(timer);
            timer = null;
        }
        expression = null;
    }
}
