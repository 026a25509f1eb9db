using TMPro;

namespace DalteLix.UIComponent
{
    /// <summary>
    /// A text of the UI (the text of its object).
    /// </summary>
    public class UIComponentText : UIComponent
    {
        public void SetContent(string content)
        {
            var txt = GetComponent<TMP_Text>();
            if (txt != null) txt.SetText(content);
        }
    }
}
