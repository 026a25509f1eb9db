// Stand-in of the Unity engine (UnityEngine.LowLevel.PlayerLoop and the UnityEngine.PlayerLoop
// phase types), written for this project: the loop that the stand-in runs each frame is this
// tree of systems, so what a package inserts (UniTask's runners) runs in its place.
using System;

namespace UnityEngine.LowLevel
{
	public struct PlayerLoopSystem
	{
		public Type type;
		public PlayerLoopSystem[] subSystemList;
		public UpdateFunction updateDelegate;
		public IntPtr updateFunction;
		public IntPtr loopConditionFunction;
		public delegate void UpdateFunction();
		public override string ToString() => type?.Name ?? "root";
	}

	public static class PlayerLoop
	{
		static PlayerLoopSystem current = Default();

		public static PlayerLoopSystem GetDefaultPlayerLoop() => Default();
		public static PlayerLoopSystem GetCurrentPlayerLoop() => current;
		public static void SetPlayerLoop(PlayerLoopSystem loop) => current = loop;

		static PlayerLoopSystem Sys(Type t, PlayerLoopSystem.UpdateFunction f) => new PlayerLoopSystem { type = t, updateDelegate = f };
		static PlayerLoopSystem Phase(Type t, params PlayerLoopSystem[] subs) => new PlayerLoopSystem { type = t, subSystemList = subs };

		/// <summary>
		/// Each system here has a managed updateDelegate that calls into EngineLoop, and its
		/// updateFunction stays zero. Unity's default systems carry native updateFunction pointers
		/// and no updateDelegate, and there are far more of them than the few phases and systems
		/// listed here.
		/// </summary>
		static PlayerLoopSystem Default() => new PlayerLoopSystem {
			subSystemList = new[] {
				Phase(typeof(UnityEngine.PlayerLoop.Initialization),
					Sys(typeof(UnityEngine.PlayerLoop.Initialization.PlayerUpdateTime), EngineLoop.UpdateTime),
					Sys(typeof(UnityEngine.PlayerLoop.Initialization.AsyncUploadTimeSlicedUpdate), EngineLoop.LoadPendingScenes)),
				Phase(typeof(UnityEngine.PlayerLoop.EarlyUpdate),
					Sys(typeof(UnityEngine.PlayerLoop.EarlyUpdate.UpdateInputManager), EngineLoop.UpdateInput),
					Sys(typeof(UnityEngine.PlayerLoop.EarlyUpdate.ScriptRunDelayedStartupFrame), EngineLoop.RunStarts)),
				Phase(typeof(UnityEngine.PlayerLoop.FixedUpdate),
					Sys(typeof(UnityEngine.PlayerLoop.FixedUpdate.ScriptRunBehaviourFixedUpdate), EngineLoop.RunFixedUpdate)),
				Phase(typeof(UnityEngine.PlayerLoop.PreUpdate)),
				Phase(typeof(UnityEngine.PlayerLoop.Update),
					Sys(typeof(UnityEngine.PlayerLoop.Update.ScriptRunBehaviourUpdate), EngineLoop.RunUpdate),
					Sys(typeof(UnityEngine.PlayerLoop.Update.ScriptRunDelayedDynamicFrameRate), EngineLoop.RunCoroutines)),
				Phase(typeof(UnityEngine.PlayerLoop.PreLateUpdate),
					Sys(typeof(UnityEngine.PlayerLoop.PreLateUpdate.DirectorUpdateAnimationBegin), EngineLoop.RunAnimators),
					Sys(typeof(UnityEngine.PlayerLoop.PreLateUpdate.ScriptRunBehaviourLateUpdate), EngineLoop.RunLateUpdate)),
				Phase(typeof(UnityEngine.PlayerLoop.PostLateUpdate),
					Sys(typeof(UnityEngine.PlayerLoop.PostLateUpdate.PlayerUpdateCanvases), EngineLoop.RunGUI),
					Sys(typeof(UnityEngine.PlayerLoop.PostLateUpdate.PresentAfterDraw), EngineLoop.RunEndOfFrame)),
			}
		};
	}
}

namespace UnityEngine.PlayerLoop
{
	public struct Initialization { public struct PlayerUpdateTime { } public struct AsyncUploadTimeSlicedUpdate { } }
	public struct EarlyUpdate { public struct UpdateInputManager { } public struct ScriptRunDelayedStartupFrame { } }
	public struct FixedUpdate { public struct ScriptRunBehaviourFixedUpdate { } }
	public struct PreUpdate { }
	public struct Update { public struct ScriptRunBehaviourUpdate { } public struct ScriptRunDelayedDynamicFrameRate { } }
	public struct PreLateUpdate { public struct DirectorUpdateAnimationBegin { } public struct ScriptRunBehaviourLateUpdate { } }
	public struct PostLateUpdate { public struct PlayerUpdateCanvases { } public struct PresentAfterDraw { } }
}
