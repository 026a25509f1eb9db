/// <summary>
/// The settings panel of the home screen: it takes the pad while selected and goes back to the
/// home panel with the close input ("SubClose").
/// </summary>
public class UISettingsMenu : UIOverlaySubscreen
{
}
