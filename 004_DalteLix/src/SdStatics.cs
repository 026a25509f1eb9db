using System;

/// <summary>
/// Sound helpers.
/// </summary>
public static class SdStatics
{
    /// <summary>
    /// The world biome of the same name; none when the world has no such biome.
    /// </summary>
    public static TinyBiome convert(FMODBiome biome)
    {
        return Enum.TryParse(biome.ToString(), out TinyBiome tiny) ? tiny : TinyBiome.none;
    }
}
