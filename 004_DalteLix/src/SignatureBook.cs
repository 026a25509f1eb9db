/*
 * A book of DataSignature pages, with lookups by reference, by identity and by sub identifier. The
 * identity lookups skip null and deprecated pages and compare with TinyIdentity.compare. A miss
 * returns default, which is null for these reference types.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class SignatureBook<Signature> : DataBook<Signature> where Signature : DataSignature
{

    public bool hasSignature(DataSignature sign)
    {
        foreach (var sig in this.Pages)
        {
            if (sig == sign) return true;
        }

        return false;
    }

    public Signature filterByIdentity(TinyIdentity id)
    {
        foreach (var candidate in this.Pages)
        {
            if (candidate == null)
            {
                Debug.LogWarning("null signature in book " + this.name, this);
                continue;
            }
            if (candidate.IsDeprecated) continue;
            if (candidate.Identity.compare(id))
            {
                return candidate;
            }
        }

        return default(Signature);
    }

    public void dumpContent()
    {
        Debug.Log($"book {typeof(Signature).ToString()}, pages x{Pages.Length}");
        foreach (var page in Pages)
        {
            Debug.Log(page);
        }
    }

    /// <summary>
    /// For each requested signature, the last matching page is kept, because the inner loop does
    /// not break. Requests with no match are dropped, so the result can be shorter than ids.
    /// </summary>
    public List<Signature> filterBySignatures(List<Signature> ids)
    {
        List<Signature> filtered = new();
        foreach (var id in ids)
        {
            Signature find = default(Signature);
            foreach (var candidate in this.Pages)
            {
                if (candidate == null) continue;
                if (candidate.IsDeprecated) continue;
                if (candidate.Identity.compare(id.Identity))
                {
                    find = candidate;
                }
            }

            if (find != null)
                filtered.Add(find);
        }

        return filtered;
    }


    public Signature getMatchingIdentitySub(string sub)
    {
        for (int i = 0; i < Pages.Length; i++)
        {
            // Deprecated pages are not skipped here, and the first page whose sub matches wins.
            if (this.Pages[i].isSub(sub)) return Pages[i];
        }

        return default(Signature);
    }

}
