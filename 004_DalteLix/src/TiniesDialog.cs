namespace fwp.localizator
{
    /// <summary>
    /// The dialogs: a dialog is the text of its uid in the sheets, one line of dialog a line of
    /// text.
    /// </summary>
    public class TiniesDialog
    {
        public TiniesDialog()
        {
            LocalizatorMinds.Dialogs = this;
        }

        /// <summary>
        /// The lines of the dialog in the current language; none when no sheet holds the uid.
        /// </summary>
        public string[] getLines(string uid)
        {
            if (string.IsNullOrEmpty(uid) || LocalizatorMinds.Sheets == null || LocalizatorMinds.Languages == null)
            {
                return new string[0];
            }
            string text = LocalizatorMinds.Sheets.getContent(uid, LocalizatorMinds.Languages.getLanguage());
            if (text == null)
            {
                return new string[0];
            }
            return DialogTextParser.parseLine(text).Split('\n');
        }
    }
}
