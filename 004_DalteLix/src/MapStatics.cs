/*
 * Defines the map biomes and their shader lookup value.
 */
using System;
using UnityEngine;

public class MapStatics : MonoBehaviour
{
	public static float GetShaderProjection(MapBiome biome)
	{
		// Returns the centre of the biome's slot when 0..1 is split into one slot per member. With
		// 10 members, forest (2) gives 0.1 * 2.5 = 0.25.
		return 1 / (Enum.GetValues(typeof(MapBiome)).Length * 1f) * ((int) biome + 0.5f);
	}

	public enum MapBiome
	{
		none,
		village,
		forest,
		swamp,
		canopy,
		desert,
		junkyard,
		abyss,
		a,
		b
	}
}
