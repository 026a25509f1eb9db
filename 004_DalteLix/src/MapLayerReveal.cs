/*
 * Layer of map hints. It collects them from its children when its list is empty, re-evaluates
 * active hints when the map opens, and flags every hint under a revealed area as revealed.
 */
using DalteLix.Map;
using UnityEngine;

public class MapLayerReveal : IconsMapLayer
{
	[SerializeField] private bool _validateHints;
	[SerializeField] private MapHint[] hints;

	protected override void OnValidate()
	{
		base.OnValidate();

		// Ticking _validateHints in the inspector forces a refetch and unticks itself.
		if (_validateHints || null == hints || hints.Length == 0 || null == hints[0])
		{
			_validateHints = false;
			fetchHints();
		}
	}

	public override void Init(Map map, Matrix4x4 worldToMapMatrix,
		Vector2 mapSize)
	{
		base.Init(map, worldToMapMatrix, mapSize);
		if (null == hints || hints.Length == 0 || null == hints[0])
		{
			fetchHints();
		}
	}

	private void fetchHints()
	{
		// Inactive children are included only in play mode.
		hints = GetComponentsInChildren<MapHint>(Application.isPlaying);
	}

	public override void OnMapOpening()
	{
		Debug.Log("[tiny] layer.reveal : " + this, this);

		base.OnMapOpening();

		if (hints != null)
		{
			foreach (var hint in hints)
			{
				if (null != hint && hint.gameObject.activeInHierarchy)
				{
					hint.evalPresence();
				}
			}
		}
	}

	protected override void onAreaRevealed(Transform area)
	{
		base.onAreaRevealed(area);

		// Includes inactive hints, so hints that are still disabled are flagged too.
		var arHints = area.GetComponentsInChildren<MapHint>(true);

		foreach (var hint in arHints)
		{
			hint.flagRevealed();
		}
	}
}
