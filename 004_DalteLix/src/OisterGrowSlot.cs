using UnityEngine;

/// <summary>
/// A slot of a farm where crops grow: it is there only while its farmer is.
/// </summary>
public class OisterGrowSlot : MonoBehaviour
{
    public void reactBuildingPlaced(bool placed)
    {
        gameObject.SetActive(placed);
    }
}
