// Stand-in of the Unity engine (AnimationCurve, Keyframe, AnimationClip), written for this
// project: a clip holds curves bound to a property path of a component below the animated object,
// and sampling a clip writes the curves' values there.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

	[Serializable]
	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0; }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	[Serializable]
	public class AnimationCurve
	{
		List<Keyframe> m_Keys = new List<Keyframe>();
		public WrapMode preWrapMode { get; set; } = WrapMode.Clamp;
		public WrapMode postWrapMode { get; set; } = WrapMode.Clamp;

		public AnimationCurve() { }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
		public Keyframe[] keys { get => m_Keys.ToArray(); set { m_Keys = new List<Keyframe>(value ?? Array.Empty<Keyframe>()); m_Keys.Sort((a, b) => a.time.CompareTo(b.time)); } }
		public int length => m_Keys.Count;
		public Keyframe this[int i] => m_Keys[i];
		public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));
		public int AddKey(Keyframe k)
		{
			int i = 0;
			while (i < m_Keys.Count && m_Keys[i].time < k.time) i++;
			if (i < m_Keys.Count && m_Keys[i].time == k.time) return -1;
			m_Keys.Insert(i, k);
			return i;
		}
		/// <summary>
		/// Returns nothing here, while Unity's MoveKey returns the moved key's new index.
		/// </summary>
		public void MoveKey(int index, Keyframe key) { m_Keys.RemoveAt(index); AddKey(key); }
		public void RemoveKey(int index) => m_Keys.RemoveAt(index);

		/// <summary>Hermite interpolation between keys, clamped (or looped) outside.</summary>
		public float Evaluate(float time)
		{
			if (m_Keys.Count == 0) return 0f;
			var first = m_Keys[0]; var last = m_Keys[m_Keys.Count - 1];
			float span = last.time - first.time;
			// Only postWrapMode is honoured: a time before the first key always yields the first
			// key's value, whereas Unity also loops or ping-pongs there under preWrapMode.
			if (time > last.time && span > 0) {
				if (postWrapMode == WrapMode.Loop) time = first.time + Mathf.Repeat(time - first.time, span);
				else if (postWrapMode == WrapMode.PingPong) time = first.time + Mathf.PingPong(time - first.time, span);
			}
			if (time <= first.time) return first.value;
			if (time >= last.time) return last.value;
			for (int i = 0; i < m_Keys.Count - 1; i++) {
				var a = m_Keys[i]; var b = m_Keys[i + 1];
				if (time > b.time) continue;
				float dt = b.time - a.time;
				if (dt <= 0f) return b.value;
				if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
				float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
				return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * dt * a.outTangent + (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * dt * b.inTangent;
			}
			return last.value;
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float slope = timeEnd == timeStart ? 0 : (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0, slope), new Keyframe(timeEnd, valueEnd, slope, 0));
		}
		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
			new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
		public static AnimationCurve Constant(float timeStart, float timeEnd, float value) => Linear(timeStart, value, timeEnd, value);
	}

	public class AnimationClip : Object
	{
		/// <summary>One animated property: a component of the object at <c>path</c> (relative to the
		/// animated object, "" for itself), and a member path in it such as "color.a" or "localPosition.x";
		/// type GameObject with "activeSelf" animates the object's active state.</summary>
		public class Binding
		{
			public string path = "";
			public Type type;
			public string propertyName;
			public AnimationCurve curve;
		}

		public readonly List<Binding> bindings = new List<Binding>();
		float _length = -1f;
		public float frameRate { get; set; } = 60f;
		public WrapMode wrapMode { get; set; }
		/// <summary>
		/// Settable here; in Unity isLooping is read-only and comes from the clip's settings.
		/// </summary>
		public bool isLooping { get; set; }
		public bool legacy { get; set; }
		public bool empty => bindings.Count == 0;
		/// <summary>
		/// The setter exists only in this stub: Unity's length is read-only and always follows the
		/// clip's contents, while here a set value of zero or more replaces the computed one.
		/// </summary>
		public float length {
			get {
				if (_length >= 0f) return _length;
				float l = 0f;
				foreach (var b in bindings) if (b.curve.length > 0) l = Math.Max(l, b.curve[b.curve.length - 1].time);
				return l;
			}
			set => _length = value;
		}

		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			bindings.RemoveAll(b => b.path == relativePath && b.type == type && b.propertyName == propertyName);
			if (curve != null) bindings.Add(new Binding { path = relativePath ?? "", type = type, propertyName = propertyName, curve = curve });
		}
		public void ClearCurves() => bindings.Clear();

		public void SampleAnimation(GameObject go, float time) => Apply(go, Sample(time), 1f, null);

		internal List<(Binding, float)> Sample(float time)
		{
			var r = new List<(Binding, float)>();
			foreach (var b in bindings) r.Add((b, b.curve.Evaluate(time)));
			return r;
		}

		/// <summary>Writes sampled values; with a second sample and a weight, blends from it.</summary>
		internal static void Apply(GameObject root, List<(Binding, float)> values, float weight, List<(Binding, float)> from)
		{
			foreach (var (b, v) in values) {
				float value = v;
				if (from != null && weight < 1f) {
					foreach (var (fb, fv) in from) if (fb.path == b.path && fb.type == b.type && fb.propertyName == b.propertyName) { value = Mathf.LerpUnclamped(fv, v, weight); break; }
				}
				Write(root, b, value);
			}
		}

		internal static void Write(GameObject root, Binding b, float value)
		{
			var t = string.IsNullOrEmpty(b.path) ? root.transform : root.transform.Find(b.path);
			if (t == null) return;
			if (b.type == typeof(GameObject)) {
				if (b.propertyName == "activeSelf" || b.propertyName == "m_IsActive") t.gameObject.SetActive(value > 0.5f);
				return;
			}
			object target = b.type == typeof(Transform) ? t : (object)t.GetComponent(b.type);
			if (target == null) return;
			if (b.propertyName == "enabled" && target is Behaviour be) { be.enabled = value > 0.5f; return; }
			SetPath(target, b.propertyName.Split('.'), 0, value);
		}

		static object SetPath(object target, string[] parts, int i, float value)
		{
			const BindingFlags F = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			var type = target.GetType();
			var prop = type.GetProperty(parts[i], F);
			var field = prop == null ? type.GetField(parts[i], F) : null;
			if (prop == null && field == null) return target;
			var memberType = prop?.PropertyType ?? field.FieldType;
			object newValue;
			if (i == parts.Length - 1) {
				newValue = memberType == typeof(bool) ? value > 0.5f : memberType == typeof(int) ? (object)(int)Math.Round(value) : Convert.ChangeType(value, memberType);
			}
			else {
				var current = prop != null ? prop.GetValue(target) : field.GetValue(target);
				if (current == null) return target;
				newValue = SetPath(current, parts, i + 1, value);
			}
			if (prop != null) { if (prop.CanWrite) prop.SetValue(target, newValue); }
			else field.SetValue(target, newValue);
			return target;
		}
	}
}
