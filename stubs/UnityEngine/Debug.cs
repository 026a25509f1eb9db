// Stand-in of the Unity engine (Debug, ILogger), written for this project: messages go to the
// console (unless UNITY_LOG_QUIET is set) and to Application.logMessageReceived.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		static bool Quiet => Environment.GetEnvironmentVariable("UNITY_LOG_QUIET") is string q && q.Length > 0 && q != "0";
		public static bool isDebugBuild { get; set; } = true;
		public static bool developerConsoleVisible { get; set; }
		public static ILogger unityLogger { get; } = new Logger();

		static void Write(LogType type, object message, Object context)
		{
			var text = message?.ToString() ?? "Null";
			if (!Quiet) {
				var prefix = type == LogType.Log ? "" : "[" + type + "] ";
				Console.WriteLine(prefix + text);
			}
			Application.Log(text, "", type);
			EngineLoop.RaiseLog(type, text, context);
		}

		/// <summary>
		/// These static methods call Write directly and skip unityLogger, so setting
		/// Debug.unityLogger.logEnabled to false does not silence them as it does in Unity.
		/// </summary>
		public static void Log(object message) => Write(LogType.Log, message, null);
		public static void Log(object message, Object context) => Write(LogType.Log, message, context);
		public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args), null);
		public static void LogFormat(Object context, string format, params object[] args) => Write(LogType.Log, string.Format(format, args), context);
		public static void LogWarning(object message) => Write(LogType.Warning, message, null);
		public static void LogWarning(object message, Object context) => Write(LogType.Warning, message, context);
		public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args), null);
		public static void LogWarningFormat(Object context, string format, params object[] args) => Write(LogType.Warning, string.Format(format, args), context);
		public static void LogError(object message) => Write(LogType.Error, message, null);
		public static void LogError(object message, Object context) => Write(LogType.Error, message, context);
		public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args), null);
		public static void LogErrorFormat(Object context, string format, params object[] args) => Write(LogType.Error, string.Format(format, args), context);
		public static void LogException(Exception exception) => Write(LogType.Exception, exception, null);
		public static void LogException(Exception exception, Object context) => Write(LogType.Exception, exception, context);
		public static void LogAssertion(object message) => Write(LogType.Assert, message, null);
		public static void LogAssertion(object message, Object context) => Write(LogType.Assert, message, context);
		public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed", null); }
		public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message, null); }
		public static void Assert(bool condition, object message, Object context) { if (!condition) Write(LogType.Assert, message, context); }
		public static void Assert(bool condition, Object context) { if (!condition) Write(LogType.Assert, "Assertion failed", context); }
		/// <summary>
		/// Both draw calls do nothing here, while Unity draws the line or ray in the Scene view;
		/// Break likewise does nothing, while Unity pauses the Editor.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f, bool depthTest = true) { }
		public static void Break() { }
		public static void ClearDeveloperConsole() { }

		class Logger : ILogger
		{
			public bool logEnabled { get; set; } = true;
			/// <summary>
			/// filterLogType is stored but never checked by these Log methods, while Unity's Logger
			/// drops messages whose type this filter excludes.
			/// </summary>
			public LogType filterLogType { get; set; } = LogType.Log;
			public void Log(LogType logType, object message) { if (logEnabled) Write(logType, message, null); }
			public void Log(LogType logType, object message, Object context) { if (logEnabled) Write(logType, message, context); }
			public void Log(LogType logType, string tag, object message) { if (logEnabled) Write(logType, tag + ": " + message, null); }
			public void LogException(Exception exception) { if (logEnabled) Write(LogType.Exception, exception, null); }
			public void LogFormat(LogType logType, string format, params object[] args) { if (logEnabled) Write(logType, string.Format(format, args), null); }
			public void LogFormat(LogType logType, Object context, string format, params object[] args) { if (logEnabled) Write(logType, string.Format(format, args), context); }
			public void LogException(Exception exception, Object context) { if (logEnabled) Write(LogType.Exception, exception, context); }
		}
	}

	public interface ILogHandler
	{
		void LogFormat(LogType logType, Object context, string format, params object[] args);
		void LogException(Exception exception, Object context);
	}

	/// <summary>
	/// Unity's ILogger also declares logHandler and IsLogTypeAllowed, and this interface does not.
	/// </summary>
	public interface ILogger : ILogHandler
	{
		bool logEnabled { get; set; }
		LogType filterLogType { get; set; }
		void Log(LogType logType, object message);
		void Log(LogType logType, object message, Object context);
		void Log(LogType logType, string tag, object message);
		void LogException(Exception exception);
		void LogFormat(LogType logType, string format, params object[] args);
	}
}
