/*
 * Finds the book asset for a meta type and resolves signatures through it. Books are scanned
 * linearly and null entries are skipped. Lookups by meta, by meta and sub, or by a full identity
 * all start from getBookByMeta. Each lookup returns null when no book or signature is found.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Merlies/Books/(singleton) library", order = 1)]
public class SignatureLibrary : TiniesScriptable
{
    public BookEncyclopedia[] books;

    //BOOKS
    public T getBookByMeta<T>(MetaType meta) where T : BookEncyclopedia
    {
        // The as T cast yields null both when no book matches and when the matching book is not a
        // T.
        return getBookByMeta(meta) as T;
    }

    public BookEncyclopedia getBookByMeta(MetaType meta)
    {
        // Scans in array order, so the first non-null book with this meta wins and any later
        // duplicate is never reached.
        foreach( BookEncyclopedia b in books)
        {
            if (b == null)
                continue;
            
            if (b.bookOfMetas == meta)
                return b;
        }
        return null;

    }

    public SignatureEncyclopedia getSignature(MetaType meta, string sub)
    {
        // With an unknown meta the null-conditional returns null without touching any book.
        return getBookByMeta(meta)?.getMatchingIdentitySub(sub);
    }

    public SignatureEncyclopedia[] getSignatureByMeta(MetaType meta)
    {
        BookEncyclopedia book = getBookByMeta(meta);
        if ( book == null)
        {
            return null;
        }
        
        return book.getSignatures();
    }

    //existing signatures

    public SignatureEncyclopedia getSignatureByIdentity(TinyIdentity id)
    {
        BookEncyclopedia book = getBookByMeta(id.meta);
        if (book == null)
        {
            Debug.LogError("no book of meta : "+ id.meta.ToString());
            return null;
        }

        // An empty book logs a warning and returns null instead of being filtered.
        if (!book.HasPages)
        {
            Debug.LogWarning($"book {book.bookOfMetas.ToString()} has no pages");
            return null;
        }

        return book.filterByIdentity(id);

    }

    public T getSignatureByIdentity<T>(TinyIdentity id) where T : SignatureEncyclopedia
    {
        return getSignatureByIdentity(id) as T;
    }
}
