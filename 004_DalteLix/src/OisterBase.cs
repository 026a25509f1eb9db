/// <summary>
/// Base of the objects of the world that tinies deal with (buildables, touchables, ornaments…):
/// miome objects found by their serial uid.
/// </summary>
public class OisterBase : TiniesMiomeObject
{
}
