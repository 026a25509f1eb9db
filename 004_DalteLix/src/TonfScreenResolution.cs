using System;
using UnityEngine;

/// <summary>
/// The resolutions the monitor offers.
/// </summary>
public static class TonfScreenResolution
{
    /// <summary>
    /// Each as "width x height", with " @rateHz" when asked.
    /// </summary>
    public static string[] GetMonitorResolutions(bool withRefreshRate)
    {
        return Array.ConvertAll(Screen.resolutions, r => r + (withRefreshRate ? " @" + r.refreshRate + "Hz" : string.Empty));
    }
}
