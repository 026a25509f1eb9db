// Stand-in of the Unity engine (Animator, RuntimeAnimatorController, AnimatorStateInfo), written
// for this project. A controller is a plain state machine that the host or a test builds in code
// (an asset would in Unity): states play clips, transitions follow parameter conditions, exit
// times and durations, and the player loop updates it each frame between Update and LateUpdate.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
	public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }
	public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }

	public class AnimatorControllerParameter
	{
		public string name;
		public AnimatorControllerParameterType type;
		public float defaultFloat;
		public int defaultInt;
		public bool defaultBool;
		public int nameHash => Animator.StringToHash(name);
	}

	public class RuntimeAnimatorController : Object
	{
		public enum ConditionMode { If = 1, IfNot = 2, Greater = 3, Less = 4, Equals = 6, NotEqual = 7 }

		public class Condition { public string parameter; public ConditionMode mode; public float threshold; }

		public class State
		{
			public string name;
			public AnimationClip motion;
			public float speed = 1f;
			public bool loop;
			public string tag = "";
		}

		public class Transition
		{
			/// <summary>null: from any state.</summary>
			public string from;
			public string to;
			public List<Condition> conditions = new List<Condition>();
			/// <summary>Seconds of blending into the target state.</summary>
			public float duration;
			public bool hasExitTime;
			public float exitTime = 1f;
		}

		public class Layer
		{
			public string name = "Base Layer";
			public string defaultState;
			public List<State> states = new List<State>();
			public List<Transition> transitions = new List<Transition>();
			public float defaultWeight = 1f;
		}

		public List<AnimatorControllerParameter> parameterList = new List<AnimatorControllerParameter>();
		public List<Layer> layers = new List<Layer>();
		public AnimationClip[] animationClips => layers.SelectMany(l => l.states).Select(s => s.motion).Where(c => c != null).Distinct().ToArray();
	}

	public struct AnimatorStateInfo
	{
		internal int m_FullPath, m_Name, m_Tag;
		internal float m_Time, m_Length, m_Speed;
		internal bool m_Loop;
		public int fullPathHash => m_FullPath;
		public int nameHash => m_FullPath;
		public int shortNameHash => m_Name;
		public int tagHash => m_Tag;
		public float normalizedTime => m_Time;
		public float length => m_Length;
		public float speed => m_Speed;
		/// <summary>
		/// Always 1 here; Unity reports the value of the state's speed multiplier parameter.
		/// </summary>
		public float speedMultiplier => 1f;
		public bool loop => m_Loop;
		public bool IsName(string name) { var h = Animator.StringToHash(name); return h == m_FullPath || h == m_Name; }
		public bool IsTag(string tag) => Animator.StringToHash(tag) == m_Tag;
	}

	public struct AnimatorTransitionInfo
	{
		internal float m_Time, m_Duration;
		public float normalizedTime => m_Time;
		public float duration => m_Duration;
	}

	public class Animator : Behaviour
	{
		class LayerState
		{
			public RuntimeAnimatorController.Layer def;
			public RuntimeAnimatorController.State current, next;
			public float time, nextTime;          // seconds in the state
			public float transitionTime, transitionDuration;
			public float weight = 1f;
			public (RuntimeAnimatorController.State state, float normalized)? pendingPlay;
		}

		RuntimeAnimatorController _controller;
		readonly Dictionary<string, object> values = new Dictionary<string, object>();
		List<LayerState> layers = new List<LayerState>();

		public float speed { get; set; } = 1f;
		/// <summary>
		/// updateMode, cullingMode and applyRootMotion are only stored here, and evaluation never
		/// reads them, whereas Unity changes its timing, culling and root motion by them.
		/// </summary>
		public AnimatorUpdateMode updateMode { get; set; }
		public AnimatorCullingMode cullingMode { get; set; }
		public bool applyRootMotion { get; set; }
		public bool keepAnimatorStateOnDisable { get; set; }
		public bool logWarnings { get; set; } = true;
		public bool fireEvents { get; set; } = true;
		public Avatar avatar { get; set; }
		public bool isInitialized => _controller != null && layers.Count > 0;
		public bool hasBoundPlayables => isInitialized;

		public RuntimeAnimatorController runtimeAnimatorController {
			get => _controller;
			set { _controller = value; Rebind(); }
		}

		public void Rebind()
		{
			values.Clear();
			layers = new List<LayerState>();
			if (_controller == null) return;
			foreach (var p in _controller.parameterList)
				values[p.name] = p.type == AnimatorControllerParameterType.Float ? p.defaultFloat : p.type == AnimatorControllerParameterType.Int ? p.defaultInt : (object)p.defaultBool;
			foreach (var l in _controller.layers) {
				var ls = new LayerState { def = l, weight = l.defaultWeight };
				ls.current = l.states.FirstOrDefault(s => s.name == l.defaultState) ?? l.states.FirstOrDefault();
				layers.Add(ls);
			}
			foreach (var ls in layers) Sample(ls);
		}

		internal override void EngineEnable()
		{
			if (!EngineLoop.animators.Contains(this)) EngineLoop.animators.Add(this);
		}
		internal override void EngineDisable()
		{
			EngineLoop.animators.Remove(this);
			if (!keepAnimatorStateOnDisable && _controller != null) Rebind();
		}
		internal override void EngineDestroy() => EngineLoop.animators.Remove(this);
		/// <summary>A clone starts from its controller's defaults, not from the original's state.</summary>
		internal override void EngineCloned() { if (_controller != null) Rebind(); }

		// ---- parameters ------------------------------------------------------------------

		public AnimatorControllerParameter[] parameters => _controller?.parameterList.ToArray() ?? Array.Empty<AnimatorControllerParameter>();
		public int parameterCount => _controller?.parameterList.Count ?? 0;
		public AnimatorControllerParameter GetParameter(int index) => parameters[index];

		string NameOf(int hash) => _controller?.parameterList.FirstOrDefault(p => p.nameHash == hash)?.name;
		AnimatorControllerParameter Param(string name) => _controller?.parameterList.FirstOrDefault(p => p.name == name);

		void SetValue(string name, object v, AnimatorControllerParameterType type)
		{
			var p = name == null ? null : Param(name);
			if (p == null) {
				if (logWarnings && _controller != null) Debug.LogWarning("Parameter '" + name + "' does not exist.", this);
				return;
			}
			values[p.name] = v;
		}
		T GetValue<T>(string name)
		{
			if (name != null && values.TryGetValue(name, out var v) && v is T t) return t;
			return default;
		}

		public void SetBool(string name, bool value) => SetValue(name, value, AnimatorControllerParameterType.Bool);
		public void SetBool(int id, bool value) => SetBool(NameOf(id), value);
		public bool GetBool(string name) => GetValue<bool>(name);
		public bool GetBool(int id) => GetBool(NameOf(id));
		public void SetFloat(string name, float value) => SetValue(name, value, AnimatorControllerParameterType.Float);
		public void SetFloat(int id, float value) => SetFloat(NameOf(id), value);
		/// <summary>
		/// dampTime and deltaTime are ignored and the value is set at once, while Unity moves the
		/// parameter toward it over time.
		/// </summary>
		public void SetFloat(string name, float value, float dampTime, float deltaTime) => SetFloat(name, value);
		public float GetFloat(string name) => GetValue<float>(name);
		public float GetFloat(int id) => GetFloat(NameOf(id));
		public void SetInteger(string name, int value) => SetValue(name, value, AnimatorControllerParameterType.Int);
		public void SetInteger(int id, int value) => SetInteger(NameOf(id), value);
		public int GetInteger(string name) => GetValue<int>(name);
		public int GetInteger(int id) => GetInteger(NameOf(id));
		public void SetTrigger(string name) => SetValue(name, true, AnimatorControllerParameterType.Trigger);
		public void SetTrigger(int id) => SetTrigger(NameOf(id));
		public void ResetTrigger(string name) { if (name != null && values.ContainsKey(name)) values[name] = false; }
		public void ResetTrigger(int id) => ResetTrigger(NameOf(id));

		// ---- states ----------------------------------------------------------------------

		public int layerCount => layers.Count;
		public string GetLayerName(int i) => layers[i].def.name;
		public int GetLayerIndex(string name) => layers.FindIndex(l => l.def.name == name);
		public float GetLayerWeight(int i) => layers[i].weight;
		/// <summary>
		/// The weight is only stored: Sample writes every layer's values in full, so later layers
		/// overwrite earlier ones, where Unity blends layers by weight.
		/// </summary>
		public void SetLayerWeight(int i, float w) => layers[i].weight = w;
		public bool HasState(int layer, int stateId) => layer >= 0 && layer < layers.Count && FindState(layers[layer], stateId) != null;

		RuntimeAnimatorController.State FindState(LayerState ls, int hash) =>
			ls.def.states.FirstOrDefault(s => StringToHash(s.name) == hash || StringToHash(ls.def.name + "." + s.name) == hash);

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => Play(StringToHash(stateName), layer, normalizedTime);
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			for (int i = 0; i < layers.Count; i++) {
				if (layer >= 0 && i != layer) continue;
				var s = FindState(layers[i], stateNameHash);
				if (s == null) { if (layer >= 0 && logWarnings) Debug.LogWarning("Animator.Play: state could not be found", this); continue; }
				// A missing normalizedTime restarts the state from its beginning here, even if it
				// is already playing; Unity keeps the current time of a state that is already
				// playing.
				layers[i].pendingPlay = (s, float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime);
				if (layer < 0) break;
			}
		}
		/// <summary>
		/// fixedTime is ignored and the state always starts at its beginning, while Unity starts it
		/// that many seconds in.
		/// </summary>
		public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = float.NegativeInfinity) => Play(stateName, layer, 0f);
		/// <summary>
		/// The normalized duration is passed on as seconds and the offset is dropped, while Unity
		/// scales the duration by the source state's length.
		/// </summary>
		public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = 0f) => CrossFadeInFixedTime(stateName, normalizedTransitionDuration, layer);
		public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f)
		{
			// A layer of -1 means layer 0 here, and fixedTimeOffset is ignored; Unity takes -1 as
			// the first layer holding the state and starts the target at the offset.
			var ls = layers.ElementAtOrDefault(Math.Max(layer, 0));
			var s = ls == null ? null : FindState(ls, StringToHash(stateName));
			if (s == null) return;
			StartTransition(ls, s, fixedTransitionDuration);
		}

		public bool IsInTransition(int layerIndex) => layerIndex < layers.Count && layers[layerIndex].next != null;

		AnimatorStateInfo Info(LayerState ls, RuntimeAnimatorController.State s, float time)
		{
			if (s == null) return default;
			float len = Length(s);
			return new AnimatorStateInfo {
				m_FullPath = StringToHash(ls.def.name + "." + s.name), m_Name = StringToHash(s.name), m_Tag = StringToHash(s.tag ?? ""),
				m_Time = len > 0 ? time / len : (time > 0 ? 1f : 0f), m_Length = len, m_Speed = s.speed, m_Loop = IsLoop(s),
			};
		}
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => layerIndex < layers.Count ? Info(layers[layerIndex], layers[layerIndex].current, layers[layerIndex].time) : default;
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => layerIndex < layers.Count ? Info(layers[layerIndex], layers[layerIndex].next, layers[layerIndex].nextTime) : default;
		public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex)
		{
			if (layerIndex >= layers.Count || layers[layerIndex].next == null) return default;
			var ls = layers[layerIndex];
			return new AnimatorTransitionInfo { m_Duration = ls.transitionDuration, m_Time = ls.transitionDuration > 0 ? ls.transitionTime / ls.transitionDuration : 1f };
		}
		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
		{
			var s = layerIndex < layers.Count ? layers[layerIndex].current : null;
			// The weight is always 1, even mid-transition, and the next state's clip is never
			// listed; Unity reports the blended weights.
			return s?.motion == null ? Array.Empty<AnimatorClipInfo>() : new[] { new AnimatorClipInfo { clip = s.motion, weight = 1f } };
		}

		static float Length(RuntimeAnimatorController.State s) => s.motion?.length ?? 0f;
		static bool IsLoop(RuntimeAnimatorController.State s) => s.loop || (s.motion?.isLooping ?? false);

		// ---- evaluation ------------------------------------------------------------------

		/// <summary>Evaluates the state machine by deltaTime seconds (0 applies pending Play calls).</summary>
		public void Update(float deltaTime)
		{
			if (_controller == null) return;
			float dt = deltaTime * speed;
			foreach (var ls in layers) {
				if (ls.pendingPlay is var (state, norm) && state != null) {
					ls.pendingPlay = null;
					ls.current = state; ls.next = null;
					ls.time = norm * Length(state);
				}
				Step(ls, dt);
				Sample(ls);
			}
		}

		internal void EngineTick(float deltaTime) => Update(deltaTime);

		void Step(LayerState ls, float dt)
		{
			if (ls.next != null) {
				ls.transitionTime += dt;
				ls.time += dt * ls.current.speed;
				ls.nextTime += dt * ls.next.speed;
				if (ls.transitionTime >= ls.transitionDuration) Finish(ls);
				return;
			}
			if (ls.current == null) return;
			ls.time += dt * ls.current.speed;
			var t = FindTransition(ls);
			if (t != null) {
				Consume(t);
				var target = ls.def.states.FirstOrDefault(s => s.name == t.to);
				if (target != null) StartTransition(ls, target, t.duration);
			}
		}

		void StartTransition(LayerState ls, RuntimeAnimatorController.State target, float duration)
		{
			ls.next = target;
			ls.nextTime = 0f;
			ls.transitionTime = 0f;
			ls.transitionDuration = duration;
			if (duration <= 0f) Finish(ls);
		}

		void Finish(LayerState ls)
		{
			ls.current = ls.next;
			ls.time = ls.nextTime;
			ls.next = null;
		}

		RuntimeAnimatorController.Transition FindTransition(LayerState ls)
		{
			float len = Length(ls.current);
			float norm = len > 0 ? ls.time / len : 1f;
			foreach (var t in ls.def.transitions) {
				if (t.from != null && t.from != ls.current.name) continue;
				// An any-state transition never leads back into the current state here; Unity
				// allows that when the transition's canTransitionToSelf is set.
				if (t.from == null && t.to == ls.current.name) continue;
				if (t.hasExitTime && norm < t.exitTime) continue;
				if (!t.hasExitTime && t.conditions.Count == 0) continue;
				if (t.conditions.All(Holds)) return t;
			}
			return null;
		}

		bool Holds(RuntimeAnimatorController.Condition c)
		{
			values.TryGetValue(c.parameter, out var v);
			float f = v is float x ? x : v is int i ? i : v is bool b && b ? 1f : 0f;
			switch (c.mode) {
				case RuntimeAnimatorController.ConditionMode.If: return f != 0f;
				case RuntimeAnimatorController.ConditionMode.IfNot: return f == 0f;
				case RuntimeAnimatorController.ConditionMode.Greater: return f > c.threshold;
				case RuntimeAnimatorController.ConditionMode.Less: return f < c.threshold;
				case RuntimeAnimatorController.ConditionMode.Equals: return f == c.threshold;
				default: return f != c.threshold;
			}
		}

		void Consume(RuntimeAnimatorController.Transition t)
		{
			foreach (var c in t.conditions) {
				var p = Param(c.parameter);
				if (p != null && p.type == AnimatorControllerParameterType.Trigger) values[p.name] = false;
			}
		}

		void Sample(LayerState ls)
		{
			if (ls.current?.motion == null && ls.next?.motion == null) return;
			var from = ls.current?.motion?.Sample(ClipTime(ls.current, ls.time));
			if (ls.next == null) { if (from != null) AnimationClip.Apply(gameObject, from, 1f, null); return; }
			var to = ls.next.motion?.Sample(ClipTime(ls.next, ls.nextTime));
			float w = ls.transitionDuration > 0 ? Mathf.Clamp01(ls.transitionTime / ls.transitionDuration) : 1f;
			if (to != null) AnimationClip.Apply(gameObject, to, w, from);
			else if (from != null) AnimationClip.Apply(gameObject, from, 1f, null);
		}

		static float ClipTime(RuntimeAnimatorController.State s, float t)
		{
			float len = Length(s);
			if (len <= 0f) return 0f;
			return IsLoop(s) ? Mathf.Repeat(t, len) : Math.Min(t, len);
		}

		// ---- hashing ---------------------------------------------------------------------

		static readonly uint[] crcTable = MakeTable();
		static uint[] MakeTable()
		{
			var t = new uint[256];
			for (uint i = 0; i < 256; i++) {
				uint c = i;
				for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
				t[i] = c;
			}
			return t;
		}
		/// <summary>CRC-32 of the name, as Unity hashes state and parameter names.</summary>
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFFu;
			foreach (var b in Encoding.UTF8.GetBytes(name ?? "")) crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
			return unchecked((int)(crc ^ 0xFFFFFFFFu));
		}
	}

	public struct AnimatorClipInfo
	{
		public AnimationClip clip;
		public float weight;
	}

	public class Avatar : Object { }
}
