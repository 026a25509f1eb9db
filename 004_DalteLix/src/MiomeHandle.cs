/// <summary>
/// A miome loaded by the streamer.
/// </summary>
public class MiomeHandle : BiomeHandle
{
    public readonly string uid;

    public MiomeHandle(string uid)
    {
        this.uid = uid;
    }
}
