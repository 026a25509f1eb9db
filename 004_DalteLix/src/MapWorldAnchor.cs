/// <summary>
/// A mark of the world that the map shows: it belongs to the miome object above it and tells
/// whether the player has seen it.
/// </summary>
public abstract class MapWorldAnchor : TiniesAtom
{
    public TiniesMiomeObject GetOwner()
    {
        return GetComponentInParent<TiniesMiomeObject>();
    }

    public abstract bool IsSeen();

    public abstract void SetSeen(bool seen);
}
