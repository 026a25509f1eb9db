namespace DalteLix.UIComponent
{
    /// <summary>
    /// The item of a carousel shown as current, which the player toggles: toggling flips the
    /// selection of the content it shows and sends "Valid". A content not unlocked is locked.
    /// </summary>
    public class UIComponentCarousselItemToggle : UIComponent
    {
        public const string notif_valid = "Valid";

        CarousselItemContent content;

        public bool IsToggled => content.selected;

        public bool IsLocked() => !content.unlocked;

        public void SetContent(CarousselItemContent content)
        {
            this.content = content;
        }

        public void Toggle()
        {
            content.selected = !content.selected;
            SendNotification(notif_valid);
        }
    }
}
