/*
 * Resolves the language lazily on the first getLanguage and caches it in a nullable field. The
 * lookup order is the saved setting, then the system language mapped to an iso code, then the
 * first supported language. A saved or mapped value only counts if the subclass lists it as
 * supported. setLanguage updates the cache and the setting together. With bubbling, it then calls
 * onLanguageChange on every registered react with the enum name. The react list is static, so
 * every instance notifies the same subscribers.
 */
using System;
using System.Collections.Generic;
using fwp.settings;
using UnityEngine;

namespace fwp.localizator
{
    /// <summary>
    /// The language of the texts: the one the user chose last (kept in the user settings), else the
    /// system's language when supported, else the first supported one. A change with bubbling is
    /// told to the reacts subscribed.
    /// </summary>
    public abstract class LanguagesMind
    {
        public const string setting_language = "language";

        protected static readonly List<iLanguageChangeReact> reacts = new List<iLanguageChangeReact>();

        /// <summary>
        /// Null until the first read or set, which is why getLanguage loads it only once.
        /// </summary>
        private IsoLanguages? language;

        public abstract IsoLanguages[] getSupportedLanguages();

        public IsoLanguages getLanguage()
        {
            if (language == null)
            {
                language = loadLanguage();
            }
            return language.Value;
        }

        private IsoLanguages loadLanguage()
        {
            var supported = getSupportedLanguages();
            string saved = MgrUserSettings.getString(setting_language, string.Empty);
            // TryParse also accepts numeric text, so a saved "3" parses to some value. The IndexOf
            // check then rejects it unless it is supported.
            if (Enum.TryParse(saved, out IsoLanguages iso) && Array.IndexOf(supported, iso) >= 0)
            {
                return iso;
            }
            var system = fromSystem(Application.systemLanguage);
            if (system != null && Array.IndexOf(supported, system.Value) >= 0)
            {
                return system.Value;
            }
            // The supported array must hold at least one language; an empty one makes this index
            // throw.
            return supported[0];
        }

        private static IsoLanguages? fromSystem(SystemLanguage language)
        {
            switch (language)
            {
                case SystemLanguage.French: return IsoLanguages.fr;
                case SystemLanguage.English: return IsoLanguages.en;
                case SystemLanguage.Japanese: return IsoLanguages.ja;
                case SystemLanguage.Spanish: return IsoLanguages.es;
                case SystemLanguage.ChineseSimplified: return IsoLanguages.zh_CN;
                // Generic and Traditional Chinese both map to zh; only Simplified gets zh_CN.
                case SystemLanguage.Chinese:
                case SystemLanguage.ChineseTraditional: return IsoLanguages.zh;
            }
            // Unmapped system languages give null, so loadLanguage falls back to the first
            // supported one.
            return null;
        }

        public void setLanguage(IsoLanguages iso, bool bubble)
        {
            language = iso;
            // Persisted even when not bubbling, so the choice survives a restart either way.
            MgrUserSettings.setString(setting_language, iso.ToString());
            if (!bubble)
            {
                return;
            }
            // Iterates over a copy, so a react may subscribe or unsubscribe during the call
            // without breaking the loop.
            foreach (var react in reacts.ToArray())
            {
                react.onLanguageChange(iso.ToString());
            }
        }
    }
}
