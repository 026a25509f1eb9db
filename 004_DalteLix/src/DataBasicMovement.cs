using UnityEngine;

/// <summary>
/// Basic movement settings of the tinies.
/// </summary>
[CreateAssetMenu(menuName = "Merlies/Data/basic movement", order = 1)]
public class DataBasicMovement : ScriptableObject
{
    [Tooltip("steepest ground a tiny walks on, in degrees")]
    public float maxSlopeAngle;
}
