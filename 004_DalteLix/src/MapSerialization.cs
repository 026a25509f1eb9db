/*
 * Applies saved map progress once a save exists. The delayed setup waits for SaveMgr.HasSave, then
 * applies the fog state and replays every discovered area, hinted area and discovered biome on the
 * map.
 */
using System.Collections;
using selnelix.save;
using DalteLix.Map;
using UnityEngine;

public class MapSerialization : TiniesObject
{
	protected override IEnumerator execDelayedSetup()
	{
		yield return base.execDelayedSetup();
		yield return new WaitUntil(() => SaveMgr.HasSave);
	}

	protected override void setupDelayed()
	{
		base.setupDelayed();
		doApplySave();
	}

	public void doApplySave()
	{
		MapFogSerializor.Instance.doApplyToMap();
		injectMapProgress();
	}

	// inject miomes discoveries
	private void injectMapProgress()
	{
		var map = Map.instance;
		if (null == map)
		{
			return;
		}

		foreach (var miom in GlobalCartographer.Instance.Discovered)
		{
			map.RevealCartoWalkable(miom);
		}

		foreach (var hint in GlobalCartographer.Instance.Hinted)
		{
			map.RevealObsHints(hint);
		}

		// biomes labels

		var biomes = System.Enum.GetValues(typeof(TinyBiome));
		var label = map.GetLayerOfType<LabelsMapLayer>();
		// Starts at 1 to skip the TinyBiome value 0, casting each index to the enum, so it covers
		// values 1 up to the member count minus one.
		for (var b = 1; b < biomes.Length; b++)
		{
			var bior = (TinyBiome) b;
			if (SaveViewEvents.HasDiscoveredBiome(bior))
			{
				map.RevealBiome((bior).ToString());
			}
		}
	}
}
