/*
 * Wraps Winston.Log with a fixed channel and a default Unity context object, so callers log by
 * level without repeating the channel. Each level method records the calling member's name through
 * CallerMemberName. All of them go through the private Log, and Winston then filters by its global
 * level.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

using UnityEngine;

namespace DalteLix.Debug {

public class Logger {
	string channel;
	Object context;

	public Logger(string channel) : this(channel, null)
	{}
	public Logger(string channel, Object context) {
		this.channel = channel;
		this.context = context;
	}

	/// <summary>
	/// Calls to these methods, including the evaluation of their arguments, are compiled out unless
	/// one of these symbols is defined. Winston.Log lists only UNITY_EDITOR and WINSTON, so with
	/// DEVELOPMENT_BUILD alone these calls run but the inner call is removed.
	/// </summary>
	[Conditional("UNITY_EDITOR")]
	[Conditional("DEVELOPMENT_BUILD")]
	[Conditional("WINSTON")]
	public void LogSilly(string message, Object context = null, [CallerMemberName] string callingMethod = "") => Log(LogLevel.Silly, message, context, callingMethod);

	[Conditional("UNITY_EDITOR")]
	[Conditional("DEVELOPMENT_BUILD")]
	[Conditional("WINSTON")]
	public void LogDebug(string message, Object context = null, [CallerMemberName] string callingMethod = "") => Log(LogLevel.Debug, message, context, callingMethod);

	[Conditional("UNITY_EDITOR")]
	[Conditional("DEVELOPMENT_BUILD")]
	[Conditional("WINSTON")]
	public void LogVerbose(string message, Object context = null, [CallerMemberName] string callingMethod = "") => Log(LogLevel.Verbose, message, context, callingMethod);

	[Conditional("UNITY_EDITOR")]
	[Conditional("DEVELOPMENT_BUILD")]
	[Conditional("WINSTON")]
	public void LogInfo(string message, Object context = null, [CallerMemberName] string callingMethod = "") => Log(LogLevel.Info, message, context, callingMethod);

	[Conditional("UNITY_EDITOR")]
	[Conditional("DEVELOPMENT_BUILD")]
	[Conditional("WINSTON")]
	public void LogWarning(string message, Object context = null, [CallerMemberName] string callingMethod = "") => Log(LogLevel.Warning, message, context, callingMethod);

	[Conditional("UNITY_EDITOR")]
	[Conditional("DEVELOPMENT_BUILD")]
	[Conditional("WINSTON")]
	public void LogError(string message, Object context = null, [CallerMemberName] string callingMethod = "") => Log(LogLevel.Error, message, context, callingMethod);

	/// <summary>
	/// A context passed to the call takes precedence over the one given at construction.
	/// </summary>
	void Log(LogLevel level, string message, Object context, string callingMethod) => Winston.Log(level, channel, message, context ?? this.context, callingMethod);

}

}
