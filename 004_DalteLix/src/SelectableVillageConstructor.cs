using UnityEngine;

/// <summary>
/// The village constructor the player selects to build; the construction manager finds it in
/// the scene.
/// </summary>
public class SelectableVillageConstructor : MonoBehaviour
{
}
