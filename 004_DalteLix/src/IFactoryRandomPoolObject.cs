/// <summary>
/// An object extracted from a random pool of variants (sub-NN in its factory).
/// </summary>
public interface IFactoryRandomPoolObject : fwp.industries.iFactoryObject
{
}
