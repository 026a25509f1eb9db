/// <summary>
/// The music biomes of the game (the FMOD "biome" labels). Lowercase: connector biomes are matched
/// by name.
/// </summary>
public enum FMODBiome
{
    prologue,
    desert,
    canopy,
}
