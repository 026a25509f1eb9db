using UnityEngine;

/// <summary>
/// Capacity of a critter that moves through the zones of the world.
/// </summary>
public class KappaNavigator : MonoBehaviour, iZoneCrosser
{
    public BrainBase brain => GetComponentInParent<BrainBase>();
}
