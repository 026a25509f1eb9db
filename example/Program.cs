using fwp.verbosity;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// Starts the game as the Unity player would: scene 0 first, then frames until the game quits
	/// or the given number of frames (default: 60 simulated seconds) has run.
	/// Usage: dotnet run --project example [frames]
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			int frames = args.Length > 0 && int.TryParse(args[0], out var n) ? n : 60 * 60;
			// the screens' own logs
			Verbosity.toggle(TerbositySection.menuing);
			Scenes.Register();
			EngineLoop.Start();
			EngineLoop.Run(frames);
			Debug.Log("[host] stopped at frame " + Time.frameCount + (Application.QuitRequested ? " (quit)" : ""));
			return Application.ExitCode;
		}
	}
}
