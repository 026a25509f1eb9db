using UnityEngine;

/// <summary>
/// Tuning of the village construction: how garlands may hang between their anchors.
/// </summary>
[CreateAssetMenu(menuName = "Merlies/Data/construction", order = 1)]
public class DataConstruction : ScriptableObject
{
    public float garlandMinLength;
    public float garlandMaxLength;
    public float garlandMaxHeightDiff;
}
