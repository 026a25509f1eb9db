/*
 * Re-evaluates every listed giga icon each time the map opens.
 */
using DalteLix.Map;
using UnityEngine;

public class MapLayerGigas : IconsMapLayer
{
	[SerializeField] private MapGiga[] gigas;

	public override void OnMapOpening()
	{
		base.OnMapOpening();

		foreach (var mapiou in gigas)
		{
			mapiou.evalPresence();
		}
	}
}
