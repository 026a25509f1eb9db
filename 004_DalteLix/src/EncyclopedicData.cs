using System;
using DalteLix.Phyla;
using selnelix.save;

/// <summary>
/// Save blob of one identity: how many were collected, what the player saw of it, and the data
/// specific to its kind (buildable slot, farmable cycle…). Found in the save under
/// SaveQuery.genEncycloDataGUID.
/// </summary>
[Serializable]
public class EncyclopedicData : SaveBlobBase
{
    public int quantity;
    public bool seen;
    public bool revealed;
    public bool disabled;

    DataSpecific specific;

    /// <summary>
    /// How a hint of the map shows this identity (collected is told by the encyclopedia).
    /// </summary>
    public MapHint.IconState HintState => seen ? MapHint.IconState.seen
        : revealed ? MapHint.IconState.revealed : MapHint.IconState.hidden;

    public EncyclopedicData(TinyIdentity id) : base(SaveQuery.genEncycloDataGUID(id))
    {
    }

    /// <summary>
    /// The kind-specific data, created on first request. An identity holds one kind only.
    /// </summary>
    public T fetchSpecificBlob<T>() where T : DataSpecific, new()
    {
        if (specific is T found) return found;
        var created = new T();
        specific = created;
        return created;
    }

    /// <summary>
    /// The kind-specific data when it is a T, else null (nothing created).
    /// </summary>
    public T getSpecificBlob<T>() where T : DataSpecific
    {
        return specific as T;
    }

    protected override string stringify()
    {
        return base.stringify() + " x" + quantity
            + (seen ? " +seen" : string.Empty)
            + (revealed ? " +revealed" : string.Empty)
            + (disabled ? " +disabled" : string.Empty)
            + (specific != null ? " " + specific : string.Empty);
    }

    /// <summary>
    /// Base of the data a kind of signature adds to its encyclopedic data.
    /// </summary>
    [Serializable]
    public abstract class DataSpecific
    {
    }
}
