using System;
using selnelix.save;

/// <summary>
/// The place the game of a save starts from, held by the save (one per save).
/// </summary>
[Serializable]
public class GlobalSpawn : iSaveBlob
{
    [Serializable]
    public class Data
    {
        public NavSpawnData spawnData = new NavSpawnData();
    }

    public Data data = new Data();

    /// <summary>
    /// The one of the active save (made there on first use); null without an active save.
    /// </summary>
    public static GlobalSpawn Instance => SaveDispatcher.Fetch<GlobalSpawn>();

    /// <summary>
    /// The save knows where to start: a miome or an arrival was written.
    /// </summary>
    public bool HasSpawn => data?.spawnData != null && (data.spawnData.HasMiome || data.spawnData.HasArrival);

    public string GetSerialUid()
    {
        return nameof(GlobalSpawn);
    }

    public void reactDeserialization()
    {
        data ??= new Data();
        data.spawnData ??= new NavSpawnData();
    }

    public string stringify()
    {
        return nameof(GlobalSpawn) + (HasSpawn ? " " + data.spawnData.stringify() : " -no spawn-");
    }
}
