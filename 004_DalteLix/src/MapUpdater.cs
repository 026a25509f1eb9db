/*
 * Drives fog reveal and the player marker from the selected character. Start resolves missing
 * layers from Map.instance, waits for TinySelector and subscribes to selection changes. It enables
 * the component only after that, so Update never runs before setup. On each frame in which the
 * selected BrainBase has moved, the base layer reveals a circle of discoveryRadius around it and
 * the player cursor moves there.
 */
using System.Collections;
using DalteLix.Map;
using UnityEngine;

public class MapUpdater : TiniesAtom
{
	[SerializeField] private BaseMapLayer baseLayer;
	[SerializeField] private PlayerMapLayer playerLayer;

	[SerializeField] [Min(0)] private float discoveryRadius = 10;

	BrainBase cursor;
	Vector2 _cursorPosition;

	private IEnumerator Start()
	{
		enabled = false;

		if (null == baseLayer)
		{
			baseLayer = Map.instance.GetLayerOfType<BaseMapLayer>();
		}

		if (null == playerLayer)
		{
			playerLayer = Map.instance.GetLayerOfType<PlayerMapLayer>();
		}

		yield return new WaitUntil(() => null != TinySelector.instance);

		TinySelector.instance.onSelectionChanged += reactSelectionChanged;
		reactSelectionChanged(TinySelector.instance.getCurrentTiny());

		enabled = true;
	}

	protected override void onDestroy()
	{
		base.onDestroy();
		if (null != TinySelector.instance)
		{
			TinySelector.instance.onSelectionChanged -= reactSelectionChanged;
		}
	}

	void reactSelectionChanged(ISelectable select)
	{
		// Selections that are not a BrainBase keep the previous cursor.
		if (select is BrainBase bo)
		{
			Debug.Log("map.selection.cursor\t\tchanged to : " + bo.name, bo);
			cursor = bo;
		}
	}

	private void Update()
	{
		if (null == cursor)
		{
			return;
		}

		// The last handled position starts at zero, so a cursor standing at the origin triggers no
		// reveal until it moves.
		if (_cursorPosition != cursor.position)
		{
			baseLayer?.RevealAt(cursor.position, discoveryRadius);
			playerLayer?.MovePlayerCursorTo(cursor.position);
			_cursorPosition = cursor.position;
		}
	}
}
