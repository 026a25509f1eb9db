// Stand-in of Unity's Playables and Timeline (UnityEngine.Playables, UnityEngine.Timeline),
// written for this project: nothing is animated; a director keeps its asset, bindings, time and
// play state, and while playing its time runs on game time up to the asset's duration, where it
// holds, loops or stops as its extrapolation mode says.
using System;
using System.Collections.Generic;
using UnityEngine.Timeline;

namespace UnityEngine.Playables
{
	public enum PlayState { Paused, Playing }
	public enum DirectorWrapMode { Hold = 0, Loop = 1, None = 2 }

	/// <summary>One output of a playable asset: the object it is keyed on (a track) and its name.</summary>
	public struct PlayableBinding
	{
		internal PlayableBinding(string streamName, Object sourceObject)
		{
			this.streamName = streamName;
			this.sourceObject = sourceObject;
		}

		public string streamName { get; }
		public Object sourceObject { get; }
	}

	/// <summary>An asset a director plays; a timeline is one, whose outputs are its tracks.</summary>
	public abstract class PlayableAsset : ScriptableObject
	{
		public virtual double duration => 0.0;
		public virtual IEnumerable<PlayableBinding> outputs => Array.Empty<PlayableBinding>();
	}

	/// <summary>The graph a director builds to play its asset: valid from Play or RebuildGraph until Stop.</summary>
	public struct PlayableGraph
	{
		internal PlayableDirector director;
		public bool IsValid() => director != null && director.graphBuilt;
		public bool IsPlaying() => IsValid() && director.state == PlayState.Playing;
	}

	public sealed class PlayableDirector : MonoBehaviour
	{
		readonly Dictionary<Object, Object> bindings = new Dictionary<Object, Object>();
		readonly Dictionary<PropertyName, Object> references = new Dictionary<PropertyName, Object>();
		internal bool graphBuilt;

		public PlayableAsset playableAsset { get; set; }
		public bool playOnAwake { get; set; } = true;
		public DirectorWrapMode extrapolationMode { get; set; } = DirectorWrapMode.Hold;
		public PlayState state { get; private set; } = PlayState.Paused;
		public double time { get; set; }
		public double duration => playableAsset != null ? playableAsset.duration : 0.0;
		public PlayableGraph playableGraph => new PlayableGraph { director = this };

		public event Action<PlayableDirector> played;
		public event Action<PlayableDirector> paused;
		public event Action<PlayableDirector> stopped;

		void Awake()
		{
			if (playOnAwake && playableAsset != null) Play();
		}

		public void Play()
		{
			if (playableAsset == null) return;
			graphBuilt = true;
			state = PlayState.Playing;
			played?.Invoke(this);
		}

		public void Pause()
		{
			if (state != PlayState.Playing) return;
			state = PlayState.Paused;
			paused?.Invoke(this);
		}

		public void Resume()
		{
			if (!graphBuilt) { Play(); return; }
			state = PlayState.Playing;
		}

		/// <summary>Back to the start: time at zero, graph gone.</summary>
		public void Stop()
		{
			var wasBuilt = graphBuilt;
			graphBuilt = false;
			state = PlayState.Paused;
			time = 0.0;
			if (wasBuilt) stopped?.Invoke(this);
		}

		public void RebuildGraph()
		{
			if (playableAsset != null) graphBuilt = true;
		}

		public void SetGenericBinding(Object key, Object value)
		{
			if (ReferenceEquals(key, null)) return;
			bindings[key] = value;
		}

		public Object GetGenericBinding(Object key) =>
			!ReferenceEquals(key, null) && bindings.TryGetValue(key, out var v) ? v : null;

		public void SetReferenceValue(PropertyName id, Object value) => references[id] = value;
		public void ClearReferenceValue(PropertyName id) => references.Remove(id);

		void Update()
		{
			if (state != PlayState.Playing) return;
			time += Time.deltaTime;
			var end = duration;
			if (time < end) return;
			switch (extrapolationMode) {
				case DirectorWrapMode.Hold: time = end; break;
				case DirectorWrapMode.Loop: time = end > 0 ? time % end : 0.0; break;
				case DirectorWrapMode.None: Stop(); break;
			}
		}
	}
}

namespace UnityEngine.Timeline
{
	/// <summary>A track of a timeline: its output is keyed on the track itself and named after it.</summary>
	public abstract class TrackAsset : Playables.PlayableAsset
	{
		public override IEnumerable<Playables.PlayableBinding> outputs
		{
			get { yield return new Playables.PlayableBinding(name, this); }
		}
	}
}
