// Stand-in of the Unity engine (Application, RuntimePlatform, SystemLanguage), written for this
// project. persistentDataPath and dataPath lie under a folder that the environment variable
// UNITY_DATA_ROOT can move (default: a "player" folder in the system's temporary folder);
// streamingAssetsPath is the folder the host ships (default: StreamingAssets in dataPath).
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, PS4 = 25, XboxOne = 27, Switch = 32, GameCoreXboxSeries = 36, GameCoreXboxOne = 37, PS5 = 38 }
	public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown }
	public enum LogType { Error, Assert, Warning, Log, Exception }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		internal static bool quitRequested;
		public static event LogCallback logMessageReceived;
		public static event LogCallback logMessageReceivedThreaded;
		public static event Action quitting;
		public static event Func<bool> wantsToQuit;
		public static event Action<bool> focusChanged;

		static string Root => Environment.GetEnvironmentVariable("UNITY_DATA_ROOT") is string r && r.Length > 0 ? r : Path.Combine(Path.GetTempPath(), "player");
		static string Ensure(string p) { Directory.CreateDirectory(p); return p; }

		public static string persistentDataPath => Ensure(Path.Combine(Root, "persistent"));
		public static string dataPath => Ensure(Path.Combine(Root, "Data"));
		static string streamingAssets;
		public static string streamingAssetsPath { get => streamingAssets ?? Path.Combine(dataPath, "StreamingAssets"); set => streamingAssets = value; }
		public static string temporaryCachePath => Ensure(Path.Combine(Root, "cache"));
		public static string consoleLogPath => Path.Combine(Root, "Player.log");

		/// <summary>
		/// Settable here, while Unity's platform is read-only and reports the real runtime
		/// platform.
		/// </summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static bool isEditor => platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.LinuxEditor;
		public static bool isConsolePlatform => platform == RuntimePlatform.Switch || platform == RuntimePlatform.PS4 || platform == RuntimePlatform.PS5 || platform == RuntimePlatform.XboxOne || platform == RuntimePlatform.GameCoreXboxOne || platform == RuntimePlatform.GameCoreXboxSeries;
		public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
		/// <summary>
		/// isPlaying, isFocused and isBatchMode are fixed at true here; Unity reports the player's
		/// actual state.
		/// </summary>
		public static bool isPlaying => true;
		public static bool isFocused => true;
		public static bool isBatchMode => true;
		public static bool runInBackground { get; set; } = true;
		public static int targetFrameRate { get; set; } = -1;
		public static string version { get; set; } = "1.0.0";
		public static string productName { get; set; } = "Program";
		public static string companyName { get; set; } = "DefaultCompany";
		public static string identifier { get; set; } = "com.DefaultCompany.Program";
		public static string unityVersion => "2022.3.0f1";
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		/// <summary>
		/// Always NotReachable here, whatever the machine's network.
		/// </summary>
		public static NetworkReachability internetReachability => NetworkReachability.NotReachable;
		public static string buildGUID => "";

		/// <summary>Asks the player to stop: OnApplicationQuit messages, quitting, then the host's loop ends.</summary>
		public static void Quit() => Quit(0);
		public static void Quit(int exitCode)
		{
			if (quitRequested) return;
			if (wantsToQuit != null) foreach (Func<bool> f in wantsToQuit.GetInvocationList()) if (!f()) return;
			quitRequested = true;
			ExitCode = exitCode;
			foreach (var mb in EngineLoop.behaviours.ToArray()) if (Object.IsAlive(mb)) Messages.Invoke(mb, "OnApplicationQuit");
			quitting?.Invoke();
		}
		/// <summary>Whether Quit was called (the host stops running frames).</summary>
		public static bool QuitRequested => quitRequested;
		public static int ExitCode { get; private set; }

		/// <summary>
		/// Only logs the URL here; Unity opens it with the system's handler.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("[Application] open url " + url);

		internal static void Log(string condition, string stackTrace, LogType type)
		{
			logMessageReceived?.Invoke(condition, stackTrace, type);
			logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
		}

		internal static void Reset()
		{
			quitRequested = false;
			ExitCode = 0;
			quitting = null;
			wantsToQuit = null;
			platform = RuntimePlatform.LinuxPlayer;
			streamingAssets = null;
		}
	}
}
