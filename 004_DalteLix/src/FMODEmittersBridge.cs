using FMODUnity;
using UnityEngine;

/// <summary>
/// The local sounds of an object: the emitters of its children, called by the name of their
/// object.
/// </summary>
public class FMODEmittersBridge : MonoBehaviour
{
    public void playLocalSfx(string uid)
    {
        foreach (var emitter in GetComponentsInChildren<StudioEventEmitter>(true))
        {
            if (emitter.name == uid)
            {
                emitter.Play();
                return;
            }
        }
        Debug.LogWarning("fmod : no local emitter " + uid, this);
    }
}
