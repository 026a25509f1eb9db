using UnityEngine;

/// <summary>
/// The conditions for a dialog to be said: it may be said while they all hold.
/// </summary>
[CreateAssetMenu(menuName = "Merlies/Events/dialog condition", order = 1)]
public class DataDialogCondition : DataConditionnalEvent
{
}
