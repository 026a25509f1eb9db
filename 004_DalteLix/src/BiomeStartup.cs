using Cysharp.Threading.Tasks;
using UnityEngine;

/// <summary>
/// Starts the game in a biome: the miomes loaded so far are cleared, then the connector's
/// destination is loaded and focused. One startup at a time.
/// </summary>
public static class BiomeStartup
{
    public static bool IsBusy { get; private set; }

    public static void callStartup(InfoConnector conn)
    {
        if (IsBusy)
        {
            Debug.LogWarning("biome startup : already busy");
            return;
        }
        if (conn == null || string.IsNullOrEmpty(conn.Destination))
        {
            Debug.LogError("biome startup : no destination");
            return;
        }
        execStartup(conn).Forget();
    }

    private static async UniTaskVoid execStartup(InfoConnector conn)
    {
        IsBusy = true;
        try
        {
            Terbosity.flow("biome.startup", conn.stringify());
            await MiomesStreamer.clearBiomes();
            if (!await MiomesStreamer.focusMiome(conn.Destination))
            {
                Debug.LogError("biome startup : no scene for " + conn.Destination);
                return;
            }
            Terbosity.flow("biome.startup", "started @ " + conn.Destination);
            if (BiomeHandle.isRegionMiome(conn.Destination))
            {
                FmodWrapper.Instance.Biomes?.onEnterBiome(conn);
            }
        }
        finally
        {
            IsBusy = false;
        }
    }
}
