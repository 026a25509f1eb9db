using UnityEngine;

/// <summary>
/// Critter a factory makes and keeps in its bucket (the parent it was made under). It can be
/// taken out of the bucket (unrooted) and sent back.
/// </summary>
public abstract class BrainFactoryCandidate : BrainBase, iTiniesFactoryObject
{
    Transform bucket;
    bool unrooted;

    public bool IsUnrooted => unrooted;

    public abstract string GetCandidateName();

    protected override void build()
    {
        base.build();
        bucket = transform.parent;
    }

    /// <summary>
    /// Out of its bucket, under another parent.
    /// </summary>
    public void setUnrootedParent(Transform parent)
    {
        transform.SetParent(parent, true);
        unrooted = true;
    }

    public void moveToBucket()
    {
        transform.SetParent(bucket, true);
        unrooted = false;
    }
}
