using UnityEngine;

/// <summary>
/// An action the player can be prompted for (dialog, locked feature, skip…).
/// </summary>
[CreateAssetMenu(menuName = "Merlies/Inputs/action verb", order = 1)]
public class DataActionVerb : TiniesScriptable
{
}
