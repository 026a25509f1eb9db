using UnityEngine;

/// <summary>
/// Capacity of a tiny to carry others stacked on it: the one standing on it, which may carry
/// another, and so on.
/// </summary>
public class KappaToStack : MonoBehaviour
{
    KappaToStack above;

    /// <summary>
    /// This one climbs on below.
    /// </summary>
    public void StackOn(KappaToStack below)
    {
        below.above = this;
    }

    public int AboveEntitiesCount()
    {
        return above == null ? 0 : 1 + above.AboveEntitiesCount();
    }
}
