using UnityEngine;

/// <summary>
/// Panel of the village from which the tinies travel back to exploration.
/// </summary>
public class OisterTravelToExplo : OisterTouchable
{
    /// <summary>
    /// The travel panels of the village show up.
    /// </summary>
    public static void activateVillageTravelPanel()
    {
        foreach (var panel in FindObjectsByType<OisterTravelToExplo>(FindObjectsInactive.Include, FindObjectsSortMode.InstanceID))
        {
            panel.materialize();
        }
    }
}
