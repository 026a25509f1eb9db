using UnityEngine;

/// <summary>
/// A stream of air that carries the tinies across its box.
/// </summary>
public class OisterAirflow : OisterBase
{
    [SerializeField]
    BoundingBoxBounds bbox;

    public BoundingBoxBounds getBbox() => bbox;
}
