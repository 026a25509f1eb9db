using UnityEngine;

/// <summary>
/// Asset that names one thing of the game by its identity (meta + sub). Books list them, the
/// encyclopedia and the saves refer to them through that identity.
/// </summary>
public abstract class DataSignature : TiniesScriptable
{
    [SerializeField]
    protected TinyIdentity identity = new TinyIdentity();

    [SerializeField]
    [Tooltip("kept for old references, skipped by books and recipes")]
    private bool deprecated;

    public TinyIdentity Identity => identity;
    public MetaType IdentityMeta => identity.meta;
    public string IdentitySub => identity.sub;
    public bool IsDeprecated => deprecated;

    public bool isMeta(MetaType meta)
    {
        return identity.meta == meta;
    }

    public bool isSub(string sub)
    {
        return identity.sub == sub;
    }
}
