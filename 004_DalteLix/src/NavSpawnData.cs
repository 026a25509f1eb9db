using System;

/// <summary>
/// Where a saved game starts again: the miome, and the arrival point in it when there is one.
/// </summary>
[Serializable]
public class NavSpawnData
{
    [MiomeStringPicker]
    public string miome;
    public string arrival;

    public bool HasMiome => !string.IsNullOrEmpty(miome);
    public bool HasArrival => !string.IsNullOrEmpty(arrival);

    public static NavSpawnData ToVillage => new NavSpawnData { miome = MiomesStreamer.miome_village };

    /// <summary>
    /// To the miome; null without one.
    /// </summary>
    public InfoConnector getConn()
    {
        return HasMiome ? new InfoConnector(miome) : null;
    }

    /// <summary>
    /// To the arrival point of the miome; null without both.
    /// </summary>
    public InfoConnectorArrival getConnArr()
    {
        return HasMiome && HasArrival ? new InfoConnectorArrival(miome, arrival) : null;
    }

    public string stringify()
    {
        return "spawn>" + (HasMiome ? miome : "-none-") + (HasArrival ? " @" + arrival : string.Empty);
    }
}
