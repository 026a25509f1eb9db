/*
 * Generic base for a book holding a serialized array of assets. Typed views of the pages are built
 * on the first request for each type, by filtering with "as", and are stored in atlas. Later
 * requests for the same type return the stored array.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public abstract class DataBook<Candidate> : TiniesScriptable where Candidate : TiniesScriptable
{
    private Dictionary<Type, Candidate[]> atlas = new ();
    
    [SerializeField] protected Candidate[] buffPages;
    public Candidate[] Pages => buffPages;
    public bool HasPages => buffPages != null && buffPages.Length != 0;
    
    public Candidate[] getSignatures()
    {
        return Pages;
    }

    public T[] getSignatures<T>() where T : Candidate
    {
        if (atlas.ContainsKey(typeof(T)) == false)
        {
            var predGenerated = new List<T>();
            foreach (var candid in this.Pages)
            {
                // Pages of other types, and null pages, fail the "as" cast and are skipped.
                var specif = candid as T;
                if (specif != null) predGenerated.Add(specif);
            }
            atlas.Add(typeof(T), predGenerated.ToArray());
        }

        return (T[])atlas[typeof(T)];
    }

    protected virtual bool isCompat(Candidate candid)
    {
        return true;
    }

    public Candidate browseBookRandom()
    {
        // Random.Range with ints excludes the max, so the index falls in 0..Length-1. An empty
        // book has no valid index.
        return this.Pages[Random.Range(0, this.Pages.Length)];
    }

}
