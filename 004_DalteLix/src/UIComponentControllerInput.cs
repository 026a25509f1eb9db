using UnityEngine;

/// <summary>
/// An input hint of a screen (shown in its footer): the pad button that triggers that input.
/// </summary>
public class UIComponentControllerInput : DalteLix.UIComponent.UIComponent
{
    [SerializeField]
    private InputButtons button;

    public bool matchInput(InputButtons input)
    {
        return input == button;
    }
}
