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
			ForgetRunState();
			EngineLoop.LogReceived += OnLog;
		}

		/// <summary>
		/// What a new run of the program starts without: a dialog left open by the test before, the
		/// pad listeners it held, the team, the message subscribers and the facebook groups of its objects,
		/// the singletons of its scenes and the miomes it streamed.
		/// </summary>
		static void ForgetRunState()
		{
			const System.Reflection.BindingFlags statics = System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic;
			typeof(TiniesDialogMgr).GetField("instance", statics).SetValue(null, null);
			typeof(DalteLix.Singleton.Singleton<TinyTeam>).GetField("_instance", statics).SetValue(null, null);
			typeof(DalteLix.Singleton.Singleton<DalteLix.PubSub.MessageBroker>).GetField("_instance", statics).SetValue(null, null);
			((System.Collections.IDictionary)typeof(fwp.industries.facebook.TinyFacebook).GetField("groups", statics).GetValue(null)).Clear();
			typeof(TiniesAchievements).GetProperty(nameof(TiniesAchievements.Instance)).SetValue(null, null);
			DalteLix.Map.Map.instance = null;
			TiniesConstructionManager.instance = null;
			// no scene is loaded after the reset: the miomes of the test before are forgotten at once
			Cysharp.Threading.Tasks.UniTaskExtensions.Forget(MiomesStreamer.clearBiomes());
			foreach (var f in typeof(TiniesInput).GetFields(statics)) {
				if (typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
				else if (f.GetValue(null) is Array state) Array.Clear(state);
			}
		}

		void OnLog(LogType type, string text, UnityEngine.Object context) => logs.Add((type, text, context));

		protected bool Logged(string part) => logs.Exists(l => l.text.Contains(part));

		/// <summary>A new object holding a T, below parent when one is given.</summary>
		protected static T Add<T>(string name, Component parent = null) where T : Component
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent?.transform, false);
			return go.AddComponent<T>();
		}

		public virtual void Dispose()
		{
			EngineLoop.LogReceived -= OnLog;
			EngineLoop.Reset();
			try { System.IO.Directory.Delete(dataRoot, true); } catch { }
		}
	}
}
