namespace fwp.localizator
{
    /// <summary>
    /// The minds the localization works with: the languages, the sheets of texts, the dialogs.
    /// Each registers itself here when made.
    /// </summary>
    public static class LocalizatorMinds
    {
        public static LanguagesMind Languages { get; set; }
        public static SheetsMind Sheets { get; set; }
        public static TiniesDialog Dialogs { get; set; }
    }
}
