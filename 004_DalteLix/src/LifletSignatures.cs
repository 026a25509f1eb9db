using UnityEngine;

/// <summary>
/// A small book of signatures of any kind (landlords, preload bundles, unlock packs).
/// </summary>
[CreateAssetMenu(menuName = "Merlies/Collections/liflet", order = 1)]
public class LifletSignatures : SignatureBook<DataSignature>
{
    /// <summary>
    /// Adds each encyclopedic page of this liflet to the encyclopedia of the active save.
    /// </summary>
    public void apply()
    {
        foreach (var page in Pages)
        {
            if (page is SignatureEncyclopedia sign)
            {
                Encyclopedia.Instance.AddItem(sign);
            }
        }
    }
}
