/// <summary>
/// A game object made and kept by one of the game's factories.
/// </summary>
public interface iTiniesFactoryObject : fwp.industries.iFactoryObject
{
}
