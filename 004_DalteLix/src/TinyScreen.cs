namespace fwp.screens
{
    /// <summary>
    /// The screens that TinyScreenWatcher calls, each in a scene of its own named
    /// "screen_" + the value (TinyScreenWatcher.getSceneName).
    /// </summary>
    public enum TinyScreen
    {
        home_menu
    }
}
