using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The miomes (the scenes of a biome's parts, named by their uid "biome_part") loaded for the
/// game, and the one the team is in (focused).
/// </summary>
public static class MiomesStreamer
{
    public const string miome_village = "village_common";

    private static readonly List<string> miomes = new List<string>();
    private static string focused;

    public static bool isVillageFocused()
    {
        return !string.IsNullOrEmpty(focused) && SceneManager.GetSceneByName(focused).isLoaded && biomeOf(focused) == biomeOf(miome_village);
    }

    private static string biomeOf(string miome)
    {
        return miome.Split('_')[0];
    }

    /// <summary>
    /// Unloads every miome loaded; nothing is focused after.
    /// </summary>
    public static async UniTask clearBiomes()
    {
        foreach (string miome in miomes.ToArray())
        {
            AsyncOperation op = SceneManager.UnloadSceneAsync(miome);
            if (op != null)
            {
                await UniTask.WaitUntil(() => op.isDone);
            }
        }
        miomes.Clear();
        focused = null;
    }

    /// <summary>
    /// Loads the scene of the miome beside the scenes loaded (the menus stay) and focuses it. False
    /// when the build has no such scene.
    /// </summary>
    public static async UniTask<bool> focusMiome(string miome)
    {
        AsyncOperation op = SceneManager.LoadSceneAsync(miome, LoadSceneMode.Additive);
        if (op == null)
        {
            return false;
        }
        await UniTask.WaitUntil(() => op.isDone);
        miomes.Clear();
        miomes.Add(miome);
        focused = miome;
        return true;
    }

    /// <summary>
    /// The miome loaded, null when it is not.
    /// </summary>
    public static MiomeHandle getMiomeHandleByMiomeUid(string uid)
    {
        return miomes.Contains(uid) ? new MiomeHandle(uid) : null;
    }

    /// <summary>
    /// Loads the connector's miome beside the others (once), then gives its handle.
    /// </summary>
    public static void streamConnector(InfoConnector conn, Action<MiomeHandle> onStreamed)
    {
        execStream(conn.Destination, onStreamed).Forget();
    }

    private static async UniTaskVoid execStream(string miome, Action<MiomeHandle> onStreamed)
    {
        if (!miomes.Contains(miome))
        {
            AsyncOperation op = SceneManager.LoadSceneAsync(miome, LoadSceneMode.Additive);
            if (op == null)
            {
                return;
            }
            miomes.Add(miome);
            await UniTask.WaitUntil(() => op.isDone);
        }
        onStreamed?.Invoke(getMiomeHandleByMiomeUid(miome));
    }

    public static void travelToVillage() => BiomeStartup.callStartup(InfoConnectorArrival.ToVillage);

    public static void debugTravelToMiome(string miome) => BiomeStartup.callStartup(new InfoConnector(miome));

    public static string stringify()
    {
        return "miomes x" + miomes.Count + " focused:" + (focused ?? "-") + (miomes.Count > 0 ? "\n " + string.Join("\n ", miomes) : string.Empty);
    }

    public static void unstreamConnector(InfoConnector conn)
    {
        if (miomes.Remove(conn.Destination))
        {
            SceneManager.UnloadSceneAsync(conn.Destination);
        }
    }
}
