/*
 * Display data for signatures: localization keys for name and description, resolved when read,
 * plus icon sprites. SignatureUi has a fallback order for its default icon. SignatureUiCodex holds
 * a single icon, and SignatureUiIdentifier holds only the two keys. Deconstruct lets callers
 * unpack name, description and icon in one statement.
 */
using System;
using UnityEngine;

public class SignatureUiIdentifier
{
    [Localization(TiniesLanguages.SheetIdentity.ui)]
    public string displayName;
    [Localization(TiniesLanguages.SheetIdentity.ui)]
    public string description;

}


[Serializable]
public class SignatureUiCodex
{
    /// <summary>
    /// The raw key is kept private; callers get text through the localized properties.
    /// </summary>
    [SerializeField]
    [Localization(TiniesLanguages.SheetIdentity.ui)]
    private string displayName;
    [SerializeField]
    [Localization(TiniesLanguages.SheetIdentity.ui)]
    private string description;
    public Sprite icon;


    public string DisplayNameLocalized
    {
        // The name goes through extractLocalization, while the description goes through
        // extractParsed.
        get => TiniesLocalizationQuery.extractLocalization(displayName);
    }
    public string DescriptionLocalized
    {
        get => TiniesLocalizationQuery.extractParsed(description);
    }
}
[Serializable]
public class SignatureUi
{
        [SerializeField]
        [Localization(TiniesLanguages.SheetIdentity.ui)]
        private string displayName;
        [SerializeField]
        [Localization(TiniesLanguages.SheetIdentity.ui)]
        private string description;
        
        [Header("ui")]
        public Sprite iconUnfocus, iconFocus;
        [Tooltip("pile of available icons")]
        public Sprite[] icons;
        

        [Header("debug killswitch")] 
        [Tooltip("will be disabled if not available, but shown")]
        public bool available=true;
        

        
        public string DisplayNameLocalized
        {
            get => TiniesLocalizationQuery.extractLocalization(displayName);
        }
        public string DescriptionLocalized
        {
            get => TiniesLocalizationQuery.extractParsed(description);
        }

        public Sprite getDefaultIcon()
        {
                // Fallback order is iconUnfocus, then iconFocus, then the first non-null entry in
                // icons. If all are empty it warns and returns null.
                if (iconUnfocus != null)
                        return iconUnfocus;

                if (iconFocus != null)
                        return iconFocus;

                foreach (Sprite sprite in icons)
                {
                        if (sprite != null)
                                return sprite;
                }

                Debug.LogWarning("no default icon could be found on");
                return null;
        }

        public bool IsElement(string uid)
        {
                // Compares the raw localization key, not the localized text, so uid must be the
                // key.
                return displayName == uid;
        }

        public string getTechnicalName()
        {
        return displayName;
        }

        public void Deconstruct(out string name, out string desc, out Sprite icon)
        {
        // Calls the localized getters and the icon fallback, so each deconstruction does fresh
        // lookups.
        name = DisplayNameLocalized;
        desc = DescriptionLocalized;
        icon = getDefaultIcon();

        }
}
