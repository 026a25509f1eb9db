/// <summary>
/// Biomes of the world map. none comes first: map labels and reveals start at index 1.
/// </summary>
public enum TinyBiome
{
    none,
    village,
    desert,
    canopy,
}
