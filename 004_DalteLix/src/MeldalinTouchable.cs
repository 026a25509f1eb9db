using FMODUnity;
using UnityEngine;

/// <summary>
/// Touchable of the explored world (props, doors, pickups…); its local sounds are the emitters of
/// its children.
/// </summary>
public class MeldalinTouchable : OisterTouchable
{
    /// <summary>
    /// The selection finds it only once it has lingered near (radar items).
    /// </summary>
    protected bool _delay_selection;

    /// <summary>
    /// The first emitter of its children whose object name holds this part; null when none does.
    /// </summary>
    protected StudioEventEmitter getLocalEmitterContains(string part)
    {
        foreach (var emitter in GetComponentsInChildren<StudioEventEmitter>(true))
        {
            if (emitter.name.Contains(part))
            {
                return emitter;
            }
        }
        return null;
    }
}
