/// <summary>
/// The footer bar of input hints of a screen: an input counts only while its hint is shown and not
/// locked.
/// </summary>
public class UIComponentControllerInputBar : DalteLix.UIComponent.UIComponent
{
    public static bool IsButton(InputButtons button, UIComponentControllerInput input)
    {
        return isOffered(input) && input.matchInput(button);
    }

    public static bool IsButton(InputDPad dpad, UIComponentControllerInput input)
    {
        return isOffered(input) && input.matchInput(dpad);
    }

    private static bool isOffered(UIComponentControllerInput input)
    {
        return input != null && input.gameObject.activeInHierarchy && !input.IsLocked;
    }
}
