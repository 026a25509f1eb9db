using fwp.scenes;

/// <summary>
/// A miome loaded by the streamer, with the scenes of its layers.
/// </summary>
public class MiomeHandle : BiomeHandle
{
    public readonly string miomeUid;
    public readonly TiniesScenesProfil profil;

    public MiomeHandle(string uid)
    {
        miomeUid = uid;
        profil = new TiniesScenesProfil(uid);
    }
}
