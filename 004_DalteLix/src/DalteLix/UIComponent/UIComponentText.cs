using TMPro;

namespace DalteLix.UIComponent
{
    /// <summary>
    /// A label of the UI.
    /// </summary>
    public class UIComponentText : UIComponent
    {
        public TextMeshProUGUI text;

        public void SetContent(string content)
        {
            text.text = content;
        }
    }
}
