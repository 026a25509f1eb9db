using UnityEngine;

/// <summary>
/// What a tiny knows of the village: the building activity it lives at, if any.
/// </summary>
public class KappaVillageInfo : MonoBehaviour
{
    [SerializeField, ReadOnly]
    OisterActivityBuilding landlordOf;

    /// <summary>
    /// The tiny becomes the landlord of that building activity; null leaves it homeless.
    /// </summary>
    public void setLandlord(OisterActivityBuilding activity)
    {
        landlordOf = activity;
    }
}
