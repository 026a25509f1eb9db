using UnityEngine;

namespace Example
{
	/// <summary>What each scene of the build holds, created in code as the scene loader would.</summary>
	public static class Scenes
	{
		public static void Register()
		{
			EngineLoop.RegisterScene(0, "precheck", () => { });
			EngineLoop.RegisterScene(1, "home", () => { });
		}
	}
}
