// Stand-in of the Unity engine (GameObject), written for this project: components, hierarchy
// activation (Awake / OnEnable / OnDisable as Unity calls them) and component look-ups.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		bool _activeSelf = true;
		internal Scene sceneRef;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, Type.EmptyTypes) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			sceneRef = SceneManager.CreationScene;
			var transformType = components.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform);
			AttachComponent(transformType, false);
			foreach (var t in components) if (t != transformType) AddComponent(t);
		}

		public GameObject gameObject => this;
		public Transform transform => (Transform)components[0];
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any int is stored here. Unity accepts only layers 0 to 31 and logs an error for any
		/// other value.
		/// </summary>
		public int layer { get; set; }
		public bool isStatic { get; set; }
		public Scene scene => transform.root.gameObject.sceneRef;
		public bool activeSelf => _activeSelf;
		public bool activeInHierarchy => _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public bool CompareTag(string t) => tag == t;

		internal void MoveToScene(Scene s) => sceneRef = s;

		public void SetActive(bool value)
		{
			if (_activeSelf == value) return;
			bool was = activeInHierarchy;
			_activeSelf = value;
			bool now = activeInHierarchy;
			if (was == now) return;
			if (now) EngineLoop.ActivateTree(this);
			else EngineLoop.DeactivateTree(this);
		}

		// ---- components --------------------------------------------------------------------

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			if (type.IsAbstract) throw new ArgumentException("cannot add an abstract component " + type.Name);
			if (typeof(Transform).IsAssignableFrom(type)) {
				if (type.IsInstanceOfType(transform)) return null;
				var old = transform;
				var t = (Transform)Activator.CreateInstance(type, true);
				t.Attach(this);
				t.TakeOver(old);
				components[0] = t;
				return t;
			}
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var r in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (r != null && GetComponent(r) == null && !r.IsAbstract) AddComponent(r);
			return AttachComponent(type, true);
		}

		Component AttachComponent(Type type, bool wake)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.Attach(this);
			components.Add(c);
			if (wake) EngineLoop.ComponentAdded(c);
			return c;
		}

		internal void AttachClone(Component c)
		{
			c.Attach(this);
			if (c is Transform) components.Insert(0, c);
			else components.Add(c);
		}

		static bool Matches(Component c, Type type) => IsAlive(c) && type.IsInstanceOfType(c);

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type)
		{
			foreach (var c in components) if (Matches(c, type)) return c;
			return null;
		}
		public Component GetComponent(string type) => components.FirstOrDefault(c => IsAlive(c) && c.GetType().Name == type);
		public bool TryGetComponent<T>(out T component)
		{
			component = GetComponent<T>();
			return component != null;
		}
		public bool TryGetComponent(Type type, out Component component)
		{
			component = GetComponent(type);
			return component != null;
		}

		public T[] GetComponents<T>() => components.Where(c => Matches(c, typeof(T))).Cast<T>().ToArray();
		public Component[] GetComponents(Type type) => components.Where(c => Matches(c, type)).ToArray();
		public void GetComponents<T>(List<T> results)
		{
			results.Clear();
			results.AddRange(GetComponents<T>());
		}

		IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (var child in transform.children.ToArray())
				foreach (var g in child.gameObject.SelfAndDescendants(includeInactive)) yield return g;
		}

		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			foreach (var g in SelfAndDescendants(includeInactive)) {
				var c = g.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => SelfAndDescendants(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
		{
			results.Clear();
			results.AddRange(GetComponentsInChildren<T>(includeInactive));
		}
		public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => SelfAndDescendants(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray();

		IEnumerable<GameObject> SelfAndAncestors(bool includeInactive)
		{
			for (var t = transform; t != null; t = t.parent)
				if (includeInactive || t.gameObject.activeInHierarchy) yield return t.gameObject;
		}
		public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
		public T GetComponentInParent<T>(bool includeInactive) => (T)(object)GetComponentInParent(typeof(T), includeInactive);
		public Component GetComponentInParent(Type type, bool includeInactive = false)
		{
			foreach (var g in SelfAndAncestors(includeInactive)) {
				var c = g.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}
		public T[] GetComponentsInParent<T>(bool includeInactive = false) => SelfAndAncestors(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();

		/// <summary>
		/// The options argument is never used here, so RequireReceiver adds no check. Unity logs an
		/// error when RequireReceiver is given and no component has the method.
		/// </summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			foreach (var c in components.ToArray())
				if (c is MonoBehaviour mb && IsAlive(mb)) Messages.Invoke(mb, methodName, value);
		}
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			foreach (var g in SelfAndDescendants(false).ToArray()) g.SendMessage(methodName, value, options);
		}

		internal override void DestroyNow()
		{
			if (destroyed) return;
			foreach (var child in transform.children.ToArray()) child.gameObject.DestroyNow();
			if (activeInHierarchy) EngineLoop.DeactivateTree(this, onlySelf: true);
			foreach (var c in components.ToArray()) c.DestroyComponent(true);
			if (transform.parent != null) transform.parent.children.Remove(transform);
			base.DestroyNow();
		}

		// ---- static finds -----------------------------------------------------------------

		public static GameObject Find(string name)
		{
			foreach (var o in live.ToArray()) {
				if (!(o is GameObject g) || !IsAlive(g) || !g.activeInHierarchy) continue;
				if (name.Contains('/')) {
					if (g.transform.GetPath().EndsWith(name.TrimStart('/')) && (!name.StartsWith("/") || g.transform.GetPath() == name.TrimStart('/'))) return g;
				}
				else if (g.name == name) return g;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
		public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
		public static GameObject[] FindGameObjectsWithTag(string tag) => live.OfType<GameObject>().Where(g => IsAlive(g) && g.activeInHierarchy && g.tag == tag).ToArray();
		/// <summary>
		/// This only makes a named object with a Transform. Unity's primitives also carry a mesh
		/// filter, a mesh renderer and a collider.
		/// </summary>
		public static GameObject CreatePrimitive(PrimitiveType type) => new GameObject(type.ToString());
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
}
