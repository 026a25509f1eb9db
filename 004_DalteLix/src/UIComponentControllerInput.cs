using UnityEngine;

/// <summary>
/// An input hint of a screen (shown in its footer): the pad button, or the direction of the cross,
/// that triggers that input. A locked input is shown but does nothing.
/// </summary>
public class UIComponentControllerInput : DalteLix.UIComponent.UIComponent
{
    [SerializeField]
    private InputButtons button;
    [SerializeField, Tooltip("a direction of the cross rather than a button")]
    private bool onDPad;
    [SerializeField]
    private InputDPad dpad;

    private bool locked;

    public bool IsLocked => locked;

    /// <summary>
    /// A locked input shows but its button does nothing now.
    /// </summary>
    public void SetLocked(bool isLocked)
    {
        locked = isLocked;
    }

    public bool matchInput(InputButtons input)
    {
        return !locked && !onDPad && input == button;
    }

    public bool matchInput(InputDPad input)
    {
        return onDPad && input == dpad;
    }
}
