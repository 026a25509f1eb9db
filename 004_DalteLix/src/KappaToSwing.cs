using UnityEngine;

/// <summary>
/// Power of a tiny to swing on a rope: it hooks to a point of the rope and hangs there until it
/// lets go.
/// </summary>
public class KappaToSwing : MonoBehaviour
{
    Transform hook;

    /// <summary>
    /// Where the tiny hangs; null while not hooked.
    /// </summary>
    public Transform HookPoint => hook;

    public void HookTo(Transform point)
    {
        hook = point;
    }

    public void Unhook()
    {
        hook = null;
    }

    public bool Hooked() => hook != null;
}
