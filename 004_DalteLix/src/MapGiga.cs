/*
 * Map hint that, after its usual state evaluation, writes the giga population count from the save
 * into its text field.
 */
using fwp.localizator;
using DalteLix.Map;
using TMPro;
using UnityEngine;

public class MapGiga : MapHint
{
	public DataCondevMajor condevPopulation;

	public TextMeshPro dynamicPopCount;
	public TextMeshPro dynamicTargetCount;

	public SignatureGiga Giga => signature as SignatureGiga;


	public override void evalPresence()
	{
		base.evalPresence();

		dynamicPopCount?.SetText(SaveViewEvents.CountPopulationGiga().ToString());
	}
}
