using TMPro;

namespace DalteLix.UIComponent
{
    /// <summary>
    /// A label of the UI (its own text when none is given).
    /// </summary>
    public class UIComponentText : UIComponent
    {
        public TMP_Text text;

        public void SetContent(string content)
        {
            if (text == null) text = GetComponent<TMP_Text>();
            text.text = content;
        }
    }
}
