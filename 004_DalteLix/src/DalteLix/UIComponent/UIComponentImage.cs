namespace DalteLix.UIComponent
{
    /// <summary>
    /// An image of the UI.
    /// </summary>
    public class UIComponentImage : UIComponent
    {
    }
}
