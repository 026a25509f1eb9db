// Stand-in of the Unity engine (UnityEngine.Object), written for this project: the base of every
// engine object, with Unity's null rules (a destroyed object compares equal to null and is false).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum FindObjectsInactive { Exclude, Include }
	public enum FindObjectsSortMode { None, InstanceID }
	[Flags] public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

	public class Object
	{
		static int nextId;
		internal static readonly List<Object> live = new List<Object>();

		readonly int instanceId;
		string _name = "";
		internal bool destroyed;
		internal bool destroyPending;

		public HideFlags hideFlags { get; set; }

		public Object()
		{
			instanceId = ++nextId;
			if (!(this is Component)) live.Add(this);
		}

		public string name {
			get { return _name; }
			set { _name = value ?? ""; }
		}

		public int GetInstanceID() => instanceId;

		public override string ToString() => IsAlive(this) ? (this is Component c ? c.name : _name) + " (" + GetType().FullName + ")" : "null";
		public override int GetHashCode() => instanceId;
		public override bool Equals(object other) => ReferenceEquals(this, other) || (other == null && !IsAlive(this));

		internal static bool IsAlive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !IsAlive(a), bNull = !IsAlive(b);
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => IsAlive(o);

		// ---- creation and destruction -------------------------------------------------------

		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false);
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Cloner.Clone(original, parent, worldPositionStays);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			var c = (T)Cloner.Clone(original, null, false);
			PlaceClone(c, position, rotation);
			return c;
		}
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			var c = (T)Cloner.Clone(original, parent, false);
			PlaceClone(c, position, rotation);
			return c;
		}
		public static Object Instantiate(Object original) => Cloner.Clone(original, null, false);
		public static Object Instantiate(Object original, Transform parent) => Cloner.Clone(original, parent, false);

		static void PlaceClone(Object c, Vector3 position, Quaternion rotation)
		{
			Transform t = c is GameObject g ? g.transform : (c as Component)?.transform;
			if (t == null) return;
			t.position = position;
			t.rotation = rotation;
		}

		/// <summary>Destroyed at the end of the current frame, as in Unity.</summary>
		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t)
		{
			if (!IsAlive(obj)) return;
			if (t > 0f) { EngineLoop.DestroyLater(obj, Time.time + t); return; }
			if (!EngineLoop.InFrame) { DestroyImmediate(obj); return; }
			if (obj.destroyPending) return;
			obj.destroyPending = true;
			EngineLoop.QueueDestroy(obj);
		}

		public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
		/// <summary>
		/// allowDestroyingAssets is ignored here and nothing is treated as an asset, whereas Unity
		/// refuses to destroy an asset unless this flag is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (!IsAlive(obj)) return;
			obj.DestroyNow();
		}

		internal virtual void DestroyNow()
		{
			destroyed = true;
			live.Remove(this);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null) return;
			// This moves the whole root hierarchy of any object passed in, whereas Unity only
			// applies DontDestroyOnLoad to root GameObjects or components on them and just warns
			// for others.
			go.transform.root.gameObject.MoveToScene(SceneManagement.SceneManager.dontDestroyScene);
		}

		// ---- finding ---------------------------------------------------------------------

		static IEnumerable<T> Candidates<T>(Type type, bool includeInactive) where T : Object
		{
			var snapshot = live.ToArray();
			foreach (var o in snapshot) {
				if (!IsAlive(o)) continue;
				if (o is GameObject go) {
					if (typeof(Component).IsAssignableFrom(type)) {
						foreach (var c in go.components.ToArray()) {
							if (!IsAlive(c) || !type.IsInstanceOfType(c)) continue;
							if (!includeInactive && !(go.activeInHierarchy && (!(c is Behaviour b) || b.enabled))) continue;
							yield return (T)(Object)c;
						}
					}
					else if (type.IsInstanceOfType(go) && (includeInactive || go.activeInHierarchy)) yield return (T)(Object)go;
				}
				else if (type.IsInstanceOfType(o) && !typeof(Component).IsAssignableFrom(type)) yield return (T)o;
			}
		}

		public static T FindAnyObjectByType<T>() where T : Object => Candidates<T>(typeof(T), false).FirstOrDefault();
		public static T FindAnyObjectByType<T>(FindObjectsInactive inactive) where T : Object => Candidates<T>(typeof(T), inactive == FindObjectsInactive.Include).FirstOrDefault();
		public static T FindFirstObjectByType<T>() where T : Object => FindAnyObjectByType<T>();
		public static T FindFirstObjectByType<T>(FindObjectsInactive inactive) where T : Object => FindAnyObjectByType<T>(inactive);
		public static T FindObjectOfType<T>() where T : Object => FindAnyObjectByType<T>();
		public static T FindObjectOfType<T>(bool includeInactive) where T : Object => Candidates<T>(typeof(T), includeInactive).FirstOrDefault();
		public static Object FindObjectOfType(Type type) => Candidates<Object>(type, false).FirstOrDefault();
		public static Object FindAnyObjectByType(Type type) => Candidates<Object>(type, false).FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object => Candidates<T>(typeof(T), false).ToArray();
		public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => Candidates<T>(typeof(T), includeInactive).ToArray();
		public static Object[] FindObjectsOfType(Type type) => Candidates<Object>(type, false).ToArray();
		/// <summary>
		/// sortMode is ignored in every FindObjectsByType overload here, so results always come in
		/// the order of the live list, unlike Unity, which sorts by instance ID when asked.
		/// </summary>
		public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object => Candidates<T>(typeof(T), false).ToArray();
		public static T[] FindObjectsByType<T>(FindObjectsInactive inactive, FindObjectsSortMode sortMode) where T : Object => Candidates<T>(typeof(T), inactive == FindObjectsInactive.Include).ToArray();
		public static Object[] FindObjectsByType(Type type, FindObjectsSortMode sortMode) => Candidates<Object>(type, false).ToArray();
		public static Object[] FindObjectsByType(Type type, FindObjectsInactive inactive, FindObjectsSortMode sortMode) => Candidates<Object>(type, inactive == FindObjectsInactive.Include).ToArray();
	}
}
