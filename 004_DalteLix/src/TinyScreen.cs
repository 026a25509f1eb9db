namespace fwp.screens
{
    /// <summary>
    /// The screens that TinyScreenWatcher calls, each held by a loaded scene under the name
    /// "screen_" + the value (TinyScreenWatcher.getScreenName).
    /// </summary>
    public enum TinyScreen
    {
        home_menu
    }
}
