namespace fwp.localizator
{
    /// <summary>
    /// Told when the language changes (with bubbling), with the new language's code.
    /// </summary>
    public interface iLanguageChangeReact
    {
        void onLanguageChange(string lang);
    }
}
