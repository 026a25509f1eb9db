// Stand-in of Unity's Input System package (InputActionSetupExtensions), written for this project:
// building maps, actions and bindings in code.
using System;

namespace UnityEngine.InputSystem
{
	public static class InputActionSetupExtensions
	{
		public static InputActionMap AddActionMap(this InputActionAsset asset, string name)
		{
			var map = new InputActionMap(name) { asset = asset };
			asset.m_ActionMaps.Add(map);
			return map;
		}

		/// <summary>
		/// Only name, type and binding are used here; Unity also applies interactions, processors,
		/// groups and the expected control layout.
		/// </summary>
		public static InputAction AddAction(this InputActionMap map, string name, InputActionType type = default, string binding = null, string interactions = null, string processors = null, string groups = null, string expectedControlLayout = null)
		{
			var action = new InputAction(name, type, binding) { actionMap = map };
			map.m_Actions.Add(action);
			return action;
		}

		/// <summary>
		/// Unity stores interactions, processors and groups on the binding; this stub drops them.
		/// </summary>
		public static BindingSyntax AddBinding(this InputAction action, string path, string interactions = null, string processors = null, string groups = null)
		{
			action.m_Bindings.Add(new InputBinding { path = path });
			return new BindingSyntax(action, action.m_Bindings.Count - 1);
		}

		/// <summary>Adds the composite binding; its parts follow it, in the order of the With calls.</summary>
		public static CompositeSyntax AddCompositeBinding(this InputAction action, string composite, string interactions = null, string processors = null)
		{
			action.m_Bindings.Add(new InputBinding { path = composite, isComposite = true });
			return new CompositeSyntax(action, action.m_Bindings.Count - 1);
		}

		public struct BindingSyntax
		{
			readonly InputAction action;
			readonly int index;
			internal BindingSyntax(InputAction action, int index) { this.action = action; this.index = index; }
		}

		public struct CompositeSyntax
		{
			readonly InputAction action;
			readonly int index;
			internal CompositeSyntax(InputAction action, int index) { this.action = action; this.index = index; }

			public CompositeSyntax With(string name, string binding, string groups = null, string processors = null)
			{
				action.m_Bindings.Add(new InputBinding { name = name, path = binding, isPartOfComposite = true });
				return this;
			}
		}
	}
}
