using UnityEngine;

/// <summary>
/// A catalogue of signatures given to a save at once (by the save injector, or from the debug save
/// tab): each one not yet unlocked is collected up to its unlock quantity.
/// </summary>
[CreateAssetMenu(menuName = "Merlies/Collections/catalog preset", order = 1)]
public class CatalogPreset : TiniesScriptable
{
    public SignatureEncyclopedia[] signatures = new SignatureEncyclopedia[0];

    public void apply()
    {
        Terbosity.flow("catalog", name + " x" + signatures.Length);
        foreach (var sign in signatures)
        {
            if (!SaveViewEncyclopedia.IsUnlocked(sign)) SaveViewEncyclopedia.Add(sign, sign.UnlockQuantity);
        }
    }
}
