using System;
using System.IO;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Dumps of the game's state for the sanity panel: the live objects of a type to a file, and the
/// villagers, powers, village and tinies of the encyclopedia as text.
/// </summary>
public static class TiniesDumper
{
    /// <summary>
    /// Writes the state of each live T to "dump_T.txt" in the data folder; gives the path.
    /// </summary>
    public static string dumpToFile<T>() where T : TiniesAtom
    {
        var atoms = Object.FindObjectsByType<T>(FindObjectsSortMode.None);
        var sb = new StringBuilder(typeof(T).Name + " x" + atoms.Length);
        foreach (var atom in atoms)
        {
            sb.Append("\n\n").Append(atom.stringify());
        }
        string path = Path.Combine(Application.persistentDataPath, "dump_" + typeof(T).Name + ".txt");
        File.WriteAllText(path, sb.ToString());
        Debug.Log("[DUMP] " + path);
        return path;
    }

    /// <summary>
    /// Each building of the village and its landlord.
    /// </summary>
    public static string dump_villagers()
    {
        var sb = new StringBuilder("[villagers]");
        foreach (var b in Object.FindObjectsByType<OisterActivityBuilding>(FindObjectsSortMode.None))
        {
            sb.Append("\n").Append(b.name).Append(" : ").Append(b.HasLandlordAssigned ? b.Landlord.name : "-");
        }
        return sb.ToString();
    }

    public static string dump_powers()
    {
        var sb = new StringBuilder("[powers]");
        foreach (GameplayFeaturePower power in Enum.GetValues(typeof(GameplayFeaturePower)))
        {
            if (power == GameplayFeaturePower.none) continue;
            sb.Append("\n").Append(power).Append(power.IsUnlocked() ? " v1" : string.Empty).Append(SaveViewEvents.isPowerV2Unlocked(power) ? " v2" : string.Empty);
        }
        return sb.ToString();
    }

    public static string dump_village_state() => "[village]\n" + GlobalVillageFeatures.Instance.stringify();

    public static string dump_encyclo_tinies()
    {
        var tinies = Encyclopedia.Instance.GetSignatures<SignatureTiny>();
        var sb = new StringBuilder("[encyclo.tinies] x" + tinies.Count);
        foreach (var tiny in tinies)
        {
            sb.Append("\n").Append(tiny.name);
        }
        return sb.ToString();
    }
}
