using TMPro;

namespace DalteLix.UIComponent
{
    /// <summary>
    /// A text of the UI.
    /// </summary>
    public class UIComponentText : UIComponent
    {
        public TMP_Text text;

        public void SetContent(string content)
        {
            text.text = content;
        }
    }
}
