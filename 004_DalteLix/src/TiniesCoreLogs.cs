using UnityEngine;

/// <summary>
/// Logs of the game's core: a soft lock is a state the player cannot get out of.
/// </summary>
public static class TiniesCoreLogs
{
    public static void logSoftLock(string msg, Object context = null)
    {
        Debug.LogError("[SOFTLOCK] " + msg, context);
    }

    public static void logDebug(string msg, Object context = null)
    {
        Debug.Log("[DEBUG] " + msg, context);
    }
}
