/// <summary>
/// A giga of the world, named by its uid.
/// </summary>
public class OisterGiga : OisterBase
{
    public enum Giga
    {
        none,
    }
}
