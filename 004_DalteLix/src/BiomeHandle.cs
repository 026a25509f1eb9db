using selnelix.save;

/// <summary>
/// A biome of the world, found from the uid of one of its miomes.
/// </summary>
public class BiomeHandle
{
    /// <summary>
    /// A region miome is named "biome_NN…" (e.g. "forest_02", "forest_02_night"); menus and
    /// other scenes are not.
    /// </summary>
    public static bool isRegionMiome(string uid)
    {
        if (string.IsNullOrEmpty(uid)) return false;
        var parts = uid.Split(MiomeSignature._scene_separator);
        return parts.Length >= 2 && parts[0].Length > 0 && parts[1].Length > 0 && char.IsDigit(parts[1][0]);
    }
}
