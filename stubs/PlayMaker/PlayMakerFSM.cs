// Stand-in of the PlayMaker asset, written for this project: an FSM component that records the
// events sent to it (no states run here). PlayMakerFSM is in the global namespace, as in PlayMaker;
// its own namespace HutongGames.PlayMaker is imported by the game and exists below.
using System.Collections.Generic;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
	readonly List<string> sentEvents = new List<string>();

	public void SendEvent(string eventName) => sentEvents.Add(eventName);

	/// <summary>Host: the events sent to this FSM, oldest first.</summary>
	public IReadOnlyList<string> SentEvents => sentEvents;
}

namespace HutongGames.PlayMaker
{
	internal static class NamespaceAnchor { }
}
