/*
 * Shows each biome's localized name on the map only once the save has discovered that biome. All
 * labels refresh when the map opens, and a single label refreshes when its area is revealed.
 */
using System;
using DalteLix.Map;
using TMPro;
using UnityEngine;

public class LabelsMapLayer : MapLayer
{
	[Tooltip("must match index of enum <TinyBiome>")]
	public TextMeshPro[] labels;

	public override void OnMapOpening()
	{
		base.OnMapOpening();
		foreach (var txtmp in labels)
		{
			if (null != txtmp)
			{
				setBiomeLabel(txtmp);
			}
		}
	}

	void setBiomeLabel(TextMeshPro txt)
	{
		// Throws when the object's name is not a TinyBiome member name.
		var biome = Enum.Parse<TinyBiome>(txt.transform.name);
		var txt_value = TiniesLocalizationQuery.extractBiome(biome);

		txt.SetText(txt_value);

		txt.gameObject.SetActive(SaveViewEvents.HasDiscoveredBiome(biome));
	}

	public override void OnMapAreaReveal(string area)
	{
		var subt = transform.Find(area);
		if (null != subt)
		{
			setBiomeLabel(subt.GetComponent<TextMeshPro>());
		}
	}
}
