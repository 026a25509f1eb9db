using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// Base of the tests: a fresh player for each test (no objects, time at zero, the save folder
	/// in a folder of its own) and the messages it logs.
	/// </summary>
	public abstract class Player : IDisposable
	{
		protected readonly List<(LogType type, string text, UnityEngine.Object context)> logs = new List<(LogType, string, UnityEngine.Object)>();
		protected readonly string dataRoot = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "player-tests", Guid.NewGuid().ToString("N"));

		protected Player()
		{
			Environment.SetEnvironmentVariable("UNITY_DATA_ROOT", dataRoot);
			Environment.SetEnvironmentVariable("UNITY_LOG_QUIET", "1");
			EngineLoop.Reset();
			EngineLoop.Boot();
			EngineLoop.LogReceived += OnLog;
		}

		void OnLog(LogType type, string text, UnityEngine.Object context) => logs.Add((type, text, context));

		protected bool Logged(string part) => logs.Exists(l => l.text.Contains(part));

		public virtual void Dispose()
		{
			EngineLoop.LogReceived -= OnLog;
			EngineLoop.Reset();
			try { System.IO.Directory.Delete(dataRoot, true); } catch { }
		}
	}
}
