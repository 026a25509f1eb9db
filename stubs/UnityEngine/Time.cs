// Stand-in of the Unity engine (Time), written for this project: simulated time that the player
// loop advances by a fixed step each frame (no wall clock), honouring timeScale.
namespace UnityEngine
{
	public static class Time
	{
		internal static float scaledDelta, unscaledDelta, scaledTime, unscaledTimeValue, fixedTimeValue, levelLoadTime;
		internal static bool inFixedStep;

		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
		public static float captureDeltaTime { get; set; }
		public static int frameCount { get; internal set; }
		public static int renderedFrameCount => frameCount;
		public static float deltaTime => inFixedStep ? fixedDeltaTime : scaledDelta;
		public static float unscaledDeltaTime => inFixedStep ? fixedUnscaledDeltaTime : unscaledDelta;
		/// <summary>
		/// Unity smooths smoothDeltaTime over recent frames; this stub returns deltaTime unchanged.
		/// </summary>
		public static float smoothDeltaTime => deltaTime;
		public static float fixedUnscaledDeltaTime => fixedDeltaTime;
		public static float time => inFixedStep ? fixedTimeValue : scaledTime;
		public static double timeAsDouble => time;
		public static float unscaledTime => unscaledTimeValue;
		public static double unscaledTimeAsDouble => unscaledTimeValue;
		public static float fixedTime => fixedTimeValue;
		public static float fixedUnscaledTime => fixedTimeValue;
		public static float realtimeSinceStartup => unscaledTimeValue;
		public static double realtimeSinceStartupAsDouble => unscaledTimeValue;
		public static float timeSinceLevelLoad => scaledTime - levelLoadTime;
		public static bool inFixedTimeStep => inFixedStep;

		internal static void Reset()
		{
			scaledDelta = unscaledDelta = scaledTime = unscaledTimeValue = fixedTimeValue = levelLoadTime = 0f;
			timeScale = 1f; fixedDeltaTime = 0.02f; frameCount = 0; inFixedStep = false;
		}
	}
}
