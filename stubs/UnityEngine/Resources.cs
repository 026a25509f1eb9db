// Stand-in of the Unity engine (Resources), written for this project: there are no packed assets,
// so Load finds only what the host registered under that path (Resources.Register), else null.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		/// <summary>Host hook: the asset that Load gives for this path (relative to a Resources folder, no extension).</summary>
		public static void Register(string path, Object asset) => assets[path] = asset;

		public static T Load<T>(string path) where T : Object => assets.TryGetValue(path, out var a) && Object.IsAlive(a) ? a as T : null;
	}
}
