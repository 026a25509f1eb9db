// Stand-in of the Unity engine (LayerMask), written for this project: layer names over Unity's
// built-in table (0 Default, 1 TransparentFX, 2 Ignore Raycast, 4 Water, 5 UI); the host names the
// project's own layers with EngineLoop.DefineLayer, as a project's tag settings would.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct LayerMask
	{
		internal static readonly string[] names = new string[32];
		static LayerMask() => ResetNames();
		internal static void ResetNames()
		{
			Array.Clear(names);
			names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
		}

		[SerializeField] int m_Mask;
		public int value { get => m_Mask; set => m_Mask = value; }

		public static implicit operator int(LayerMask mask) => mask.m_Mask;
		public static implicit operator LayerMask(int mask) => new LayerMask { m_Mask = mask };

		/// <summary>-1 for an unknown name.</summary>
		public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
		/// <summary>The bits of the named layers; unknown names add nothing.</summary>
		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (var n in layerNames) {
				int layer = NameToLayer(n);
				if (layer >= 0) mask |= 1 << layer;
			}
			return mask;
		}
	}
}
