using UnityEngine;

namespace fwp.localizator
{
    /// <summary>
    /// Texts by uid, in the current language.
    /// </summary>
    public static class LocalizationQuery
    {
        /// <summary>
        /// The text of the uid; the uid itself when no sheet holds it (so it shows where it is
        /// missing), empty for no uid.
        /// </summary>
        public static string GetContent(string uid)
        {
            if (string.IsNullOrEmpty(uid))
            {
                return string.Empty;
            }
            var language = LocalizatorMinds.Languages.getLanguage();
            string text = LocalizatorMinds.Sheets?.getContent(uid, language);
            if (text == null)
            {
                if (LocalizationMind.Verbose)
                {
                    Debug.LogWarning($"loca.missing <b>{uid}</b> ({language})");
                }
                return uid;
            }
            return text;
        }
    }
}
