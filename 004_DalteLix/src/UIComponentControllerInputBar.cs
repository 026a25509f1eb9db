/// <summary>
/// The bar of input hints of a screen's footer.
/// </summary>
public class UIComponentControllerInputBar : DalteLix.UIComponent.UIComponent
{
    /// <summary>
    /// The button is the one of that input hint.
    /// </summary>
    public static bool IsButton(InputButtons button, UIComponentControllerInput input)
    {
        return input != null && input.matchInput(button);
    }
}
