using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tracks the long operations running (a save…), by context, and logs how long each took.
/// </summary>
public class HeavyMgr
{
    public static HeavyMgr Instance { get; } = new HeavyMgr();

    readonly Dictionary<string, float> running = new Dictionary<string, float>();

    public void Begin(string context, string detail)
    {
        running[context] = Time.realtimeSinceStartup;
        Debug.Log("heavy> begin " + context + " : " + detail);
    }

    public void End(string context)
    {
        if (running.Remove(context, out float start)) {
            Debug.Log("heavy> end " + context + " (" + Mathf.RoundToInt((Time.realtimeSinceStartup - start) * 1000) + "ms)");
        }
    }
}
