// Stand-in of the FMOD Studio API (namespaces FMOD, FMOD.Studio), written for this project: no
// sound is made; event instances, buses and the global parameters keep the state the game sets
// (a parameter holds its last value or label, an instance plays from start() until stop()).
using System.Collections.Generic;

namespace FMOD
{
	public enum RESULT { OK, ERR_INVALID_HANDLE, ERR_INVALID_PARAM, ERR_EVENT_NOTFOUND }
}

namespace FMOD.Studio
{
	public enum PLAYBACK_STATE { PLAYING, SUSTAINING, STOPPED, STARTING, STOPPING }
	public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }

	/// <summary>What an event instance or the studio system holds: parameter values and labels.</summary>
	internal sealed class ParameterSet
	{
		readonly Dictionary<string, float> values = new Dictionary<string, float>();
		readonly Dictionary<string, string> labels = new Dictionary<string, string>();

		public RESULT Set(string name, float value)
		{
			if (string.IsNullOrEmpty(name)) return RESULT.ERR_INVALID_PARAM;
			values[name] = value;
			labels.Remove(name);
			return RESULT.OK;
		}
		public RESULT SetLabel(string name, string label)
		{
			if (string.IsNullOrEmpty(name) || label == null) return RESULT.ERR_INVALID_PARAM;
			// A label is stored apart and leaves the numeric value unchanged, so
			// getParameterByName still returns the old number; FMOD instead sets the value to the
			// label's index.
			labels[name] = label;
			return RESULT.OK;
		}
		public RESULT Get(string name, out float value)
		{
			if (name != null && values.TryGetValue(name, out value)) return RESULT.OK;
			value = 0f;
			return RESULT.ERR_EVENT_NOTFOUND;
		}
		public string Label(string name) => name != null && labels.TryGetValue(name, out var l) ? l : null;
	}

	internal sealed class InstanceState
	{
		public string path;
		public bool playing, paused, released;
		public float volume = 1f;
		public readonly ParameterSet parameters = new ParameterSet();
	}

	public struct EventInstance
	{
		internal InstanceState state;
		internal EventInstance(string path) { state = new InstanceState { path = path }; }

		/// <summary>A released instance goes away once it is stopped.</summary>
		public bool isValid() => state != null && !(state.released && !state.playing);

		public RESULT start() => Do(s => { s.playing = true; s.paused = false; });
		/// <summary>
		/// Stops at once whatever the mode; in FMOD, ALLOWFADEOUT lets fades finish and passes
		/// through STOPPING before STOPPED.
		/// </summary>
		public RESULT stop(STOP_MODE mode) => Do(s => s.playing = false);
		public RESULT release() => Do(s => s.released = true);
		public RESULT setPaused(bool paused) => Do(s => s.paused = paused);
		public RESULT getPaused(out bool paused) { paused = isValid() && state.paused; return Check(); }
		public RESULT setVolume(float volume) => Do(s => s.volume = volume);
		public RESULT getVolume(out float volume) { volume = isValid() ? state.volume : 0f; return Check(); }
		public RESULT getPlaybackState(out PLAYBACK_STATE s) { s = isValid() && state.playing ? PLAYBACK_STATE.PLAYING : PLAYBACK_STATE.STOPPED; return Check(); }
		public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false) => isValid() ? state.parameters.Set(name, value) : RESULT.ERR_INVALID_HANDLE;
		public RESULT setParameterByNameWithLabel(string name, string label, bool ignoreseekspeed = false) => isValid() ? state.parameters.SetLabel(name, label) : RESULT.ERR_INVALID_HANDLE;
		public RESULT getParameterByName(string name, out float value)
		{
			if (!isValid()) { value = 0f; return RESULT.ERR_INVALID_HANDLE; }
			return state.parameters.Get(name, out value);
		}

		RESULT Check() => isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
		RESULT Do(global::System.Action<InstanceState> change)
		{
			if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
			change(state);
			return RESULT.OK;
		}
	}

	public struct Bus
	{
		internal sealed class State { public float volume = 1f; public bool paused, mute; }
		internal State state;

		public bool isValid() => state != null;
		public RESULT getVolume(out float volume) { volume = state?.volume ?? 0f; return Check(); }
		public RESULT setVolume(float volume) { if (state != null) state.volume = volume; return Check(); }
		public RESULT getPaused(out bool paused) { paused = state?.paused ?? false; return Check(); }
		public RESULT setPaused(bool paused) { if (state != null) state.paused = paused; return Check(); }
		public RESULT getMute(out bool mute) { mute = state?.mute ?? false; return Check(); }
		public RESULT setMute(bool mute) { if (state != null) state.mute = mute; return Check(); }
		RESULT Check() => state != null ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
	}

	/// <summary>The studio system: global parameters and buses (one system per run).</summary>
	public struct System
	{
		static readonly ParameterSet globals = new ParameterSet();
		static readonly Dictionary<string, Bus.State> buses = new Dictionary<string, Bus.State>();

		public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false) => globals.Set(name, value);
		public RESULT setParameterByNameWithLabel(string name, string label, bool ignoreseekspeed = false) => globals.SetLabel(name, label);
		public RESULT getParameterByName(string name, out float value) => globals.Get(name, out value);
		/// <summary>Host: the label last set on a global parameter, null when none.</summary>
		public string getParameterLabel(string name) => globals.Label(name);

		public RESULT getBus(string path, out Bus bus)
		{
			bus = default;
			if (string.IsNullOrEmpty(path)) return RESULT.ERR_INVALID_PARAM;
			// Any non-empty path gets a bus, made on first use and shared after that, where FMOD
			// returns ERR_EVENT_NOTFOUND for a path that no loaded bank has.
			if (!buses.TryGetValue(path, out var s)) buses[path] = s = new Bus.State();
			bus.state = s;
			return RESULT.OK;
		}
	}
}
