// Stand-in of Unity's Input System package (InputActionMap, InputActionAsset), written for this
// project: named groups of actions, enabled and disabled together.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
	public sealed class InputActionMap
	{
		internal readonly List<InputAction> m_Actions = new List<InputAction>();

		public InputActionMap(string name = null) { this.name = name; }

		public string name { get; }
		public InputActionAsset asset { get; internal set; }
		public IReadOnlyList<InputAction> actions => m_Actions;
		/// <summary>True while any of its actions is enabled.</summary>
		public bool enabled => m_Actions.Exists(a => a.enabled);

		public void Enable() { foreach (var a in m_Actions) a.Enable(); }
		public void Disable() { foreach (var a in m_Actions) a.Disable(); }

		public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
		{
			// Matches names only, ignoring case; Unity also accepts an action's ID in braces,
			// which finds nothing here.
			var a = m_Actions.Find(x => string.Equals(x.name, actionNameOrId, StringComparison.OrdinalIgnoreCase));
			if (a == null && throwIfNotFound) throw new ArgumentException($"No action '{actionNameOrId}' in map '{name}'", nameof(actionNameOrId));
			return a;
		}

		public override string ToString() => asset != null ? asset.name + ":" + name : name;
	}

	public class InputActionAsset : ScriptableObject
	{
		internal readonly List<InputActionMap> m_ActionMaps = new List<InputActionMap>();

		public IReadOnlyList<InputActionMap> actionMaps => m_ActionMaps;
		public bool enabled => m_ActionMaps.Exists(m => m.enabled);

		public void Enable() { foreach (var m in m_ActionMaps) m.Enable(); }
		public void Disable() { foreach (var m in m_ActionMaps) m.Disable(); }

		public InputActionMap FindActionMap(string nameOrId, bool throwIfNotFound = false)
		{
			var m = m_ActionMaps.Find(x => string.Equals(x.name, nameOrId, StringComparison.OrdinalIgnoreCase));
			if (m == null && throwIfNotFound) throw new ArgumentException($"No action map '{nameOrId}' in asset '{name}'", nameof(nameOrId));
			return m;
		}

		/// <summary>An action by "map/action", or by its name alone in the first map that has it.</summary>
		public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
		{
			InputAction a = null;
			var slash = actionNameOrId.IndexOf('/');
			if (slash >= 0) a = FindActionMap(actionNameOrId.Substring(0, slash))?.FindAction(actionNameOrId.Substring(slash + 1));
			else foreach (var m in m_ActionMaps) if ((a = m.FindAction(actionNameOrId)) != null) break;
			if (a == null && throwIfNotFound) throw new ArgumentException($"No action '{actionNameOrId}' in asset '{name}'", nameof(actionNameOrId));
			return a;
		}
	}
}
