using UnityEngine;

/// <summary>
/// An input hint of a screen (shown in its footer): the pad button that triggers that input.
/// </summary>
public class UIComponentControllerInput : DalteLix.UIComponent.UIComponent
{
    [SerializeField]
    private InputButtons button;

    private bool locked;

    /// <summary>
    /// A locked input shows but its button does nothing now.
    /// </summary>
    public void SetLocked(bool flag)
    {
        locked = flag;
    }

    public bool matchInput(InputButtons input)
    {
        return !locked && input == button;
    }
}
