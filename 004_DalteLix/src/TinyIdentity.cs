using System;
using DalteLix.Phyla;

/// <summary>
/// What a signature stands for: its meta (kind) and its sub (path inside that kind, e.g.
/// "job/cook"). Two identities are equal when both parts are.
/// </summary>
[Serializable]
public struct TinyIdentity
{
    public MetaType meta;
    public string sub;

    public bool compare(TinyIdentity other)
    {
        return meta == other.meta && sub == other.sub;
    }

    /// <summary>
    /// "meta__sub", the form save keys are built from.
    /// </summary>
    public override string ToString()
    {
        return meta.ToString() + SaveQuery._serial_iid_separator + sub;
    }
}
