// Stand-in of FMOD for Unity (namespace FMODUnity), written for this project: the runtime manager
// hands out the stand-in event instances and buses (FMOD.Studio.cs); an emitter plays its event on
// the game event set in PlayEvent, stops it on StopEvent, and keeps its parameters.
using System;
using System.Collections.Generic;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
	[Serializable]
	public struct EventReference
	{
		public string Path;
		public bool IsNull => string.IsNullOrEmpty(Path);
		public static EventReference Find(string path) => new EventReference { Path = path };
		public override string ToString() => Path ?? "";
	}

	public enum EmitterGameEvent { None, ObjectStart, ObjectDestroy, ObjectEnable, ObjectDisable }

	public static class RuntimeManager
	{
		public static FMOD.Studio.System StudioSystem => default;

		public static EventInstance CreateInstance(EventReference eventReference) => CreateInstance(eventReference.Path);
		/// <summary>
		/// Any path gives a valid instance here, even one no bank holds; FMOD for Unity throws
		/// EventNotFoundException for an unknown path.
		/// </summary>
		public static EventInstance CreateInstance(string path) => new EventInstance(path);

		public static void PlayOneShot(EventReference eventReference, Vector3 position = default) => PlayOneShot(eventReference.Path, position);
		/// <summary>
		/// The position is ignored, where FMOD for Unity sets the instance's 3D attributes to it
		/// before starting.
		/// </summary>
		public static void PlayOneShot(string path, Vector3 position = default)
		{
			var i = CreateInstance(path);
			i.start();
			i.release();
		}

		public static Bus GetBus(string path)
		{
			StudioSystem.getBus(path, out var bus);
			return bus;
		}
	}

	public class StudioEventEmitter : MonoBehaviour
	{
		public EventReference EventReference;
		public EmitterGameEvent PlayEvent = EmitterGameEvent.None;
		public EmitterGameEvent StopEvent = EmitterGameEvent.None;
		public bool AllowFadeout = true;

		protected EventInstance instance;
		readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

		public EventInstance EventInstance => instance;

		void Start() => HandleGameEvent(EmitterGameEvent.ObjectStart);
		void OnEnable() => HandleGameEvent(EmitterGameEvent.ObjectEnable);
		void OnDisable() => HandleGameEvent(EmitterGameEvent.ObjectDisable);
		void OnDestroy()
		{
			HandleGameEvent(EmitterGameEvent.ObjectDestroy);
			Stop();
		}

		void HandleGameEvent(EmitterGameEvent e)
		{
			if (e == EmitterGameEvent.None) return;
			if (PlayEvent == e) Play();
			if (StopEvent == e) Stop();
		}

		public void Play()
		{
			if (EventReference.IsNull) return;
			if (!instance.isValid()) instance = RuntimeManager.CreateInstance(EventReference);
			foreach (var p in parameters) instance.setParameterByName(p.Key, p.Value);
			instance.start();
		}

		public void Stop()
		{
			if (!instance.isValid()) return;
			instance.stop(AllowFadeout ? STOP_MODE.ALLOWFADEOUT : STOP_MODE.IMMEDIATE);
			instance.release();
		}

		public bool IsPlaying()
		{
			if (!instance.isValid()) return false;
			instance.getPlaybackState(out var state);
			return state != PLAYBACK_STATE.STOPPED;
		}

		/// <summary>Kept for the next Play, and passed on to the instance that plays.</summary>
		public void SetParameter(string name, float value, bool ignoreseekspeed = false)
		{
			parameters[name] = value;
			if (instance.isValid()) instance.setParameterByName(name, value, ignoreseekspeed);
		}
	}
}
