/*
 * Holds encyclopedia signatures of one meta type, set by bookOfMetas. On validation it renames the
 * asset from that type and warns about any page whose meta differs. The compat check rejects
 * deprecated or mismatched signatures. A context-menu command pushes every page into the
 * Encyclopedia instance, fetching the save first when outside play mode.
 */
using selnelix.save;
using UnityEngine;

[CreateAssetMenu(menuName = "Merlies/Collections/Books/new encyclopedia", order = 1)]
public class BookEncyclopedia : SignatureBook<SignatureEncyclopedia>
{
    public const string menupath_books = "Merlies/Collections/Books/";

    [Header("book type")] public MetaType bookOfMetas = MetaType.none;

    protected override void reactValidate(bool force = false)
    {
        base.reactValidate(force);
        // The asset name follows the enum, e.g. MetaType.building gives "book_building".
        renameScriptable("book_" + bookOfMetas.ToString());
        if (Pages.Length > 0)
        {
            foreach (SignatureEncyclopedia sign in Pages)
            {
                if (sign == null) continue;
                if (sign.IdentityMeta != bookOfMetas)
                {
                    Debug.LogWarning($"signature MISSMATCH in book {this.bookOfMetas}, check meta enum",
                        this);
                }
            }
        }
    }

    
    /// <summary>
    /// ajoute les signatures en dur
    /// </summary>
    [ContextMenu("inject(s)")]
    public void injectSignatures()
    {
        if (Application.isPlaying == false)
        {
            // This is called only in edit mode, before any page is added.
            SaveMgr.edFetchSave();
        }
        Debug.Log($"(debug) injecting x" + this.Pages.Length + " signatures from book " + this.name, this);
        foreach (var signature in this.getSignatures())
        {
            Encyclopedia.Instance.AddItem(signature);
        }
    }

    protected override bool isCompat(SignatureEncyclopedia candid)
    {
        if (candid.IsDeprecated) return false;
        // Deprecation is checked before the meta comparison. Once both pass, the result comes from
        // DataBook.isCompat, which returns true.
        if (candid.Identity.meta != this.bookOfMetas) return false;
        return base.isCompat(candid);
    }
}
