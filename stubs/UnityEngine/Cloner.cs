// Part of the stand-in of the Unity engine, written for this project: Object.Instantiate. A clone
// is a new instance (field initializers run) that takes the original's serialized fields, as
// Unity's serializer copies them: references inside the cloned hierarchy point at the clones,
// [Serializable] data is copied deep, and the stand-in's own component state is copied as is.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Assembly engine = typeof(Object).Assembly;

		public static Object Clone(Object original, Transform parent, bool worldPositionStays)
		{
			if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			if (original is GameObject || original is Component) {
				var srcGo = original as GameObject ?? ((Component)original).gameObject;
				var clone = CloneTree(srcGo, parent, map);
				clone.name = srcGo.name + "(Clone)";
				foreach (var pair in new List<KeyValuePair<object, object>>(map))
					if (pair.Value is Component c) CopyFields(pair.Key, c, map);
				foreach (var pair in new List<KeyValuePair<object, object>>(map))
					if (pair.Value is Component c) c.EngineCloned();
				if (worldPositionStays) { clone.transform.position = srcGo.transform.position; clone.transform.rotation = srcGo.transform.rotation; }
				EngineLoop.ActivateTree(clone);
				return original is GameObject ? clone : (Object)map[original];
			}
			var copy = (Object)Activator.CreateInstance(original.GetType(), true);
			map[original] = copy;
			CopyFields(original, copy, map);
			copy.name = original.name + "(Clone)";
			if (copy is ScriptableObject so) so.Wake();
			return copy;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			var dst = new GameObject(src.name, src.transform.GetType() == typeof(Transform) ? Type.EmptyTypes : new[] { src.transform.GetType() });
			map[src] = dst;
			dst.tag = src.tag;
			dst.layer = src.layer;
			if (!src.activeSelf) SetActiveSelf(dst, false);
			var t = dst.transform;
			map[src.transform] = t;
			t.localPosition = src.transform.localPosition;
			t.localRotation = src.transform.localRotation;
			t.localScale = src.transform.localScale;
			if (parent != null) t.CloneLinks(parent);
			if (parent != null) dst.sceneRef = parent.gameObject.scene;
			foreach (var c in src.components) {
				if (c is Transform || !Object.IsAlive(c)) continue;
				var cc = (Component)Activator.CreateInstance(c.GetType(), true);
				dst.AttachClone(cc);
				map[c] = cc;
			}
			foreach (var child in src.transform.children) CloneTree(child.gameObject, t, map);
			return dst;
		}

		static void SetActiveSelf(GameObject g, bool value) =>
			typeof(GameObject).GetField("_activeSelf", Fields).SetValue(g, value);

		static bool IsSerialized(FieldInfo f) =>
			!f.IsStatic && !f.IsNotSerialized && !f.IsInitOnly &&
			(f.IsPublic || f.IsDefined(typeof(SerializeField)) || f.IsDefined(typeof(SerializeReference)));

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			for (var t = src.GetType(); t != null && t != typeof(object); t = t.BaseType) {
				if (t == typeof(Object) || t == typeof(Component) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(RectTransform)) continue;
				bool engineState = t.Assembly == engine;
				foreach (var f in t.GetFields(Fields)) {
					if (f.IsStatic || f.IsLiteral) continue;
					if (!engineState && !IsSerialized(f)) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map, engineState));
				}
			}
		}

		static object CopyValue(object v, Dictionary<object, object> map, bool shallow)
		{
			// A null field stays null here, while for a plain [Serializable] class field without
			// SerializeReference, Unity's serializer creates a new instance instead.
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			var type = v.GetType();
			// only persistent listeners are serialized (none here): a clone's event starts empty
			if (v is Events.UnityEventBase) return Activator.CreateInstance(type, true);
			if (shallow) return CopyCollection(v, type, map);
			// A delegate is kept as is, so the clone shares the original's handlers, while Unity
			// doesn't serialize delegate fields and its clone keeps the field initializer's value.
			if (type.IsPrimitive || type.IsEnum || v is string || v is Delegate) return v;
			// Through the map, an object reached from two serialized fields is copied once and
			// shared by the clone, while Unity copies plain [Serializable] data per field, giving
			// two instances unless the fields use SerializeReference.
			if (map.TryGetValue(v, out var done)) return done;
			if (v is Array arr) {
				var copy = Array.CreateInstance(type.GetElementType(), arr.Length);
				map[v] = copy;
				for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map, false), i);
				return copy;
			}
			if (v is IList list && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				var copy = (IList)Activator.CreateInstance(type);
				map[v] = copy;
				foreach (var e in list) copy.Add(CopyValue(e, map, false));
				return copy;
			}
			if (!type.IsDefined(typeof(SerializableAttribute), false) || type.Assembly == engine) return v;
			object dst;
			try { dst = Activator.CreateInstance(type, true); } catch { return v; }
			if (!type.IsValueType) map[v] = dst;
			CopyFields(v, dst, map);
			return dst;
		}

		/// <summary>The stand-in's own state: a collection is copied one level deep (a clone doesn't share
		/// its points, materials or values with the original), references into the cloned hierarchy remapped.</summary>
		static object CopyCollection(object v, Type type, Dictionary<object, object> map)
		{
			object Remap(object e) => e is Object o && map.TryGetValue(o, out var m) ? m : e;
			if (v is Array arr) {
				var copy = (Array)arr.Clone();
				if (!type.GetElementType().IsValueType) for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i)), i);
				return copy;
			}
			if (!type.IsGenericType) return v;
			var def = type.GetGenericTypeDefinition();
			if (def == typeof(List<>)) {
				var copy = (IList)Activator.CreateInstance(type);
				foreach (var e in (IList)v) copy.Add(Remap(e));
				return copy;
			}
			if (def == typeof(Dictionary<,>)) {
				var copy = (IDictionary)Activator.CreateInstance(type);
				foreach (DictionaryEntry e in (IDictionary)v) copy[Remap(e.Key)] = Remap(e.Value);
				return copy;
			}
			return v;
		}
	}
}
