/*
 * Formats log messages and forwards them to the Unity console, filtered by a global threshold that
 * defaults to Warning. A message is dropped when its level compares greater than the threshold.
 * Otherwise it gets the frame count, a coloured upper-case channel tag and the caller name, and
 * goes to LogError, LogWarning or Log. Channel colours are computed once per name and cached in a
 * static dictionary.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace DalteLix.Debug {
public static class Winston {

	private static readonly Dictionary<string, string> colors = new Dictionary<string, string>();

	public const string WINSTON = "WINSTON";
	public static LogLevel level { get; set; } = LogLevel.Warning;

	[Conditional("UNITY_EDITOR")]
	[Conditional(WINSTON)]
	public static void Log(LogLevel level, string channel, string message, Object context = null, [CallerMemberName] string callingMethod = "") {
			if (level > Winston.level)
				return;
			var logMessage = GenerateLogMessage(channel, message, callingMethod);

			switch (level) {
				case LogLevel.Error:
					UnityEngine.Debug.LogError(logMessage, context);
					break;
				case LogLevel.Warning:
					UnityEngine.Debug.LogWarning(logMessage, context);
					break;
				case LogLevel.Info:
				case LogLevel.Verbose:
				case LogLevel.Debug:
				case LogLevel.Silly:
					UnityEngine.Debug.Log(logMessage, context);
					break;
				default:
					break;
			}

		}

	static string GenerateLogMessage(string channel, string message, string callingMethod) {
		return $"[{Time.frameCount}] [{Colorize(channel)}] {message}\n{callingMethod}";
	}

	static string Colorize(string channel) {
		if (!colors.TryGetValue(channel, out var visible)) {
			visible = ToVisible( ToHexColor(Animator.StringToHash(channel)) );
			colors.Add(channel, visible);
		}
		return $"<color=#{visible}>{channel.ToUpper()}</color>";
	}

	/// <summary>
	/// Keeps the low six hex digits and left-pads shorter values: 0x1A2B3C4D gives 2B3C4D, and
	/// 0xABC gives 000ABC.
	/// </summary>
	static string ToHexColor(int hash) {
		var hex = hash.ToString("X");
		if (hex.Length >= 6)
			return hex.Substring(hex.Length - 6, hex.Length - (hex.Length - 6));
		return new string('0', 6 - hex.Length) + hex;
	}
	static string ToVisible(string color) {
		ColorUtility.TryParseHtmlString("#" + color, out var rgb);
		Color.RGBToHSV(rgb, out var h, out var s, out var v);
		// Hue and saturation are kept, but brightness is forced to 1, so a channel colour is never
		// dark.
		return ColorUtility.ToHtmlStringRGB(Color.HSVToRGB(h, s, GetColorBrightness()));
	}
	static float GetColorBrightness() => 1f;

}

}
