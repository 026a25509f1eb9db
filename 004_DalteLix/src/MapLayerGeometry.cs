/*
 * Recolors area meshes on the map by reveal level. On Init, each direct child becomes one area,
 * keyed by its name, with its biome taken from the name before the first underscore. Its child
 * meshes get the biome's not-revealed material, or the water set when their name contains
 * water_pattern. OnMapAreaReveal activates the area and swaps every mesh to the matching revealed
 * material.
 */
using System;
using System.Collections.Generic;
using DalteLix.Map;
using UnityEngine;

public class MapLayerGeometry : BaseMapLayer
{
	[Serializable]
	public class BiomeMaterial
	{
		public Material notRevealed;
		public Material revealed;
		public Material collected;
	}

	private class Mapping
	{
		public MapStatics.MapBiome biome;
		public Transform miome;
		public List<MappingElement> elements;

		public Mapping(Transform m)
		{
			miome = m;
			// "forest_north" parses to forest. A failed parse leaves biome at none, so such areas
			// use materialsBiomes[0].
			Enum.TryParse(miome.name.Split("_")[0], out biome);
		}

		public void fetchElements(MapLayerGeometry layer)
		{
			elements = new List<MappingElement>();
			foreach (Transform tra in miome)
			{
				// Every direct child needs a MeshRenderer, since its material is set right away.
				var rend = tra.GetComponent<MeshRenderer>();
				var elem = new MappingElement();
				elements.Add(elem);
				elem.render = rend;
				elem.isWater = tra.name.Contains(water_pattern);

				if (elem.isWater)
				{
					elem.setMaterial(layer.materialsWater.notRevealed);
				}
				else
				{
					elem.setMaterial(layer.GetMaterial(biome).notRevealed);
				}
			}
		}
	}

	private class MappingElement
	{
		public MeshRenderer render;
		public bool isWater;
		private Material material;
		private MaterialPropertyBlock block;

		/// <summary>
		/// Reading render.material makes Unity give this renderer its own material copy, so the red
		/// change does not affect others sharing the material.
		/// </summary>
		public void setR(float r)
		{
			if (null == material)
			{
				material = render.material;
			}

			var cl = material.color;
			cl.r = r;
			material.color = cl;
		}

		/// <summary>
		/// Changes only the red of _Color for this renderer without copying the material; the block
		/// is seeded once from the shared material's color.
		/// </summary>
		public void setBlockR(float r)
		{
			if (null == block)
			{
				block = new MaterialPropertyBlock();
				render.GetPropertyBlock(block);
				block.SetColor("_Color", render.sharedMaterial.color);
			}

			var cl = block.GetColor("_Color");
			cl.r = r;
			block.SetColor("_Color", cl);
			render.SetPropertyBlock(block);
		}

		public void setMaterial(Material revealLevelMaterial)
		{
			render.material = revealLevelMaterial;
		}
	}

	private const float ThresholdHidden = 0.8235294f;
	private const float ThresholdRevealed = 0.47058824f;
	public const string water_pattern = "_water-";

	public BiomeMaterial[] materialsBiomes;
	public BiomeMaterial materialsWater;


	private Dictionary<string, Mapping> miomes;

	public BiomeMaterial GetMaterial(MapStatics.MapBiome biome)
	{
		// Indexed by enum value, so materialsBiomes needs an entry for every MapBiome used, with
		// none at index 0.
		return materialsBiomes[(int) biome];
	}

	// public API

	public override void Init(Map map, Matrix4x4 worldToMapMatrix, Vector2 mapSize)
	{
		base.Init(map, worldToMapMatrix, mapSize);
		fetchContent();
	}

	private void fetchContent()
	{
		miomes = new Dictionary<string, Mapping>();

		foreach (Transform child in transform)
		{
			var miome = new Mapping(child);
			miome.fetchElements(this);
			// Add throws if two children share a name.
			miomes.Add(child.name, miome);
		}
	}

	public override void OnMapAreaReveal(string area)
	{
		if (!miomes.ContainsKey(area))
		{
			Debug.LogWarning("no miome : " + area);
			return;
		}


		MapStatics.MapBiome biome;
		// Parsed from the area key, which is the child name, so it yields the same biome as at
		// Init.
		Enum.TryParse(area.Split("_")[0], out biome);

		var target = miomes[area];
		target.miome.gameObject.SetActive(true);

		foreach (var element in target.elements)
		{
			if (element.isWater)
			{
				element.setMaterial(materialsWater.revealed);
			}
			else
			{
				element.setMaterial(GetMaterial(biome).revealed);
			}

			element.render.gameObject.SetActive(true);
		}
	}
}
