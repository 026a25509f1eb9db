using UnityEngine;

/// <summary>
/// A conditionnal event that marks a major step of the game.
/// </summary>
[CreateAssetMenu(menuName = "Merlies/Events/conditionnal event major", order = 1)]
public class DataCondevMajor : DataConditionnalEvent
{
}
