using UnityEngine;

/// <summary>
/// Marks a string field as a localization key of the given sheet.
/// </summary>
public class LocalizationAttribute : PropertyAttribute
{
    public readonly TiniesLanguages.SheetIdentity sheet;

    public LocalizationAttribute(TiniesLanguages.SheetIdentity sheet)
    {
        this.sheet = sheet;
    }
}
