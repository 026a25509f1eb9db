namespace fwp.localizator
{
    /// <summary>
    /// Switches of the localization: Verbose logs every query and every missing text.
    /// </summary>
    public static class LocalizationMind
    {
        public static bool Verbose;
    }
}
