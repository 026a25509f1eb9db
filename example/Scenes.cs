using TMPro;
using UnityEngine;

namespace Example
{
	/// <summary>What each scene of the build holds, created in code as the scene loader would.</summary>
	public static class Scenes
	{
		public static void Register()
		{
			EngineLoop.RegisterScene(0, "precheck", () => Precheck());
			EngineLoop.RegisterScene(1, "home", () => { });
		}

		/// <summary>
		/// Scene 0: the precheck chain (the steps are the manager's children, in this order) and the
		/// report canvas, hidden until a failure.
		/// </summary>
		public static PrecheckMgr Precheck()
		{
			var mgr = new GameObject("precheck").AddComponent<PrecheckMgr>();
			var specs = Step<PrecheckSystemSpecs>(mgr, "specs");
			// set by the step's Reset when it was added in the editor
			EngineLoop.Set(specs, "blocking", false);
			Step<PrecheckSaveWriteAccess>(mgr, "save write access");
			Step<PrecheckSaveSlotsReadable>(mgr, "save slots readable");
			PrecheckScreen();
			return mgr;
		}

		public static T Step<T>(PrecheckMgr mgr, string name) where T : PrecheckStep
		{
			var go = new GameObject(name);
			go.transform.SetParent(mgr.transform, false);
			return go.AddComponent<T>();
		}

		public static PrecheckDebugScreen PrecheckScreen()
		{
			var canvas = new GameObject("precheck canvas", typeof(RectTransform), typeof(Canvas));
			var screen = canvas.AddComponent<PrecheckDebugScreen>();
			var text = new GameObject("report", typeof(RectTransform), typeof(TextMeshProUGUI));
			text.transform.SetParent(canvas.transform, false);
			EngineLoop.Set(screen, "canvas", canvas.GetComponent<Canvas>());
			EngineLoop.Set(screen, "text", text.GetComponent<TextMeshProUGUI>());
			return screen;
		}
	}
}
