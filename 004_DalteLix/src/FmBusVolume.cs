using FMODUnity;
using UnityEngine;

/// <summary>
/// A bus of FMOD whose volume is shown.
/// </summary>
public class FmBusVolume : MonoBehaviour
{
    public string busPath = "bus:/";

    public float getFmodBusVolume()
    {
        RuntimeManager.GetBus(busPath).getVolume(out float volume);
        return volume;
    }
}
