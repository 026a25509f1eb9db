// Stand-in of the Unity engine (Component, Behaviour, MonoBehaviour), written for this project:
// the lifecycle flags that the player loop reads, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public class Component : Object
	{
		GameObject _gameObject;
		internal bool awoken;
		internal bool enableCalled;

		internal void Attach(GameObject go)
		{
			_gameObject = go;
			awoken = false;
			enableCalled = false;
			destroyed = false;
			destroyPending = false;
		}

		public GameObject gameObject => _gameObject;
		public Transform transform => _gameObject?.transform;
		public new string name { get => _gameObject.name; set => _gameObject.name = value; }
		public override string ToString() => IsAlive(this) ? name + " (" + GetType().FullName + ")" : "null";
		public string tag { get => _gameObject.tag; set => _gameObject.tag = value; }
		public bool CompareTag(string t) => _gameObject.CompareTag(t);

		/// <summary>Enabled as far as this component goes (Behaviour.enabled; others always).</summary>
		internal virtual bool SelfEnabled => true;

		// engine hooks, called by the loop
		internal virtual void EngineAwake() { }
		internal virtual void EngineEnable() { }
		internal virtual void EngineDisable() { }
		internal virtual void EngineDestroy() { }
		/// <summary>Called on a fresh clone once Instantiate copied the fields.</summary>
		internal virtual void EngineCloned() { }

		public T GetComponent<T>() => _gameObject.GetComponent<T>();
		public Component GetComponent(Type type) => _gameObject.GetComponent(type);
		public Component GetComponent(string type) => _gameObject.GetComponent(type);
		public bool TryGetComponent<T>(out T component) => _gameObject.TryGetComponent(out component);
		public bool TryGetComponent(Type type, out Component component) => _gameObject.TryGetComponent(type, out component);
		public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
		public Component[] GetComponents(Type type) => _gameObject.GetComponents(type);
		public void GetComponents<T>(List<T> results) => _gameObject.GetComponents(results);
		public T GetComponentInChildren<T>() => _gameObject.GetComponentInChildren<T>();
		public T GetComponentInChildren<T>(bool includeInactive) => _gameObject.GetComponentInChildren<T>(includeInactive);
		public Component GetComponentInChildren(Type type, bool includeInactive = false) => _gameObject.GetComponentInChildren(type, includeInactive);
		public T[] GetComponentsInChildren<T>() => _gameObject.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => _gameObject.GetComponentsInChildren<T>(includeInactive);
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => _gameObject.GetComponentsInChildren(includeInactive, results);
		public void GetComponentsInChildren<T>(List<T> results) => _gameObject.GetComponentsInChildren(results);
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => _gameObject.GetComponentsInChildren(type, includeInactive);
		public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>();
		public T GetComponentInParent<T>(bool includeInactive) => _gameObject.GetComponentInParent<T>(includeInactive);
		public Component GetComponentInParent(Type type, bool includeInactive = false) => _gameObject.GetComponentInParent(type, includeInactive);
		public T[] GetComponentsInParent<T>(bool includeInactive = false) => _gameObject.GetComponentsInParent<T>(includeInactive);
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => _gameObject.SendMessage(methodName, value, options);
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => _gameObject.BroadcastMessage(methodName, value, options);

		internal override void DestroyNow()
		{
			// Destroying the Transform destroys the whole GameObject here, while Unity refuses and
			// logs an error that asks for the GameObject to be destroyed instead.
			if (this is Transform) { _gameObject.DestroyNow(); return; }
			DestroyComponent(false);
		}

		internal void DestroyComponent(bool withObject)
		{
			if (destroyed) return;
			if (enableCalled) { enableCalled = false; EngineLoop.Guard(this, EngineDisable); }
			if (awoken) EngineLoop.Guard(this, EngineDestroy);
			destroyed = true;
			if (!withObject) _gameObject.components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		public bool enabled {
			get => _enabled;
			set {
				if (_enabled == value) return;
				_enabled = value;
				if (!IsAlive(this) || gameObject == null || !gameObject.activeInHierarchy || !awoken) return;
				if (value) EngineLoop.EnableComponent(this);
				else if (enableCalled) { enableCalled = false; EngineLoop.Guard(this, EngineDisable); }
			}
		}
		internal override bool SelfEnabled => _enabled;
		public bool isActiveAndEnabled => IsAlive(this) && _enabled && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		CancellationTokenSource destroyCts;

		public bool useGUILayout { get; set; } = true;

		public CancellationToken destroyCancellationToken {
			get {
				destroyCts ??= new CancellationTokenSource();
				if (destroyed) destroyCts.Cancel();
				return destroyCts.Token;
			}
		}

		internal override void EngineAwake() => Messages.Invoke(this, "Awake");
		internal override void EngineEnable()
		{
			if (!started) EngineLoop.QueueStart(this);
			Messages.Invoke(this, "OnEnable");
		}
		internal override void EngineDisable() => Messages.Invoke(this, "OnDisable");
		internal override void EngineDestroy()
		{
			StopAllCoroutines();
			CancelInvoke();
			Messages.Invoke(this, "OnDestroy");
			destroyCts?.Cancel();
		}

		// ---- coroutines ------------------------------------------------------------------

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!IsAlive(this) || !gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + gameObject?.name + "' is inactive!", this);
				return null;
			}
			var c = new Coroutine(this, routine);
			coroutines.Add(c);
			c.Step();
			return c;
		}
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Messages.Find(GetType(), methodName);
			var args = m.GetParameters().Length == 0 ? null : new[] { value };
			return StartCoroutine((IEnumerator)m.Invoke(this, args));
		}
		public void StopCoroutine(Coroutine routine) => routine?.Stop();
		public void StopCoroutine(IEnumerator routine)
		{
			foreach (var c in coroutines.ToArray()) if (c.root == routine) c.Stop();
		}
		public void StopCoroutine(string methodName)
		{
			foreach (var c in coroutines.ToArray()) if (c.methodName == methodName) c.Stop();
		}
		public void StopAllCoroutines()
		{
			foreach (var c in coroutines.ToArray()) c.Stop();
		}

		// ---- Invoke ----------------------------------------------------------------------

		public void Invoke(string methodName, float time) => EngineLoop.AddInvoke(this, methodName, time, -1f);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineLoop.AddInvoke(this, methodName, time, repeatRate);
		public void CancelInvoke() => EngineLoop.CancelInvoke(this, null);
		public void CancelInvoke(string methodName) => EngineLoop.CancelInvoke(this, methodName);
		public bool IsInvoking() => EngineLoop.IsInvoking(this, null);
		public bool IsInvoking(string methodName) => EngineLoop.IsInvoking(this, methodName);

		public static void print(object message) => Debug.Log(message);
	}

	/// <summary>Finds and calls the messages (Awake, Update, …) that a script declares, private or not.</summary>
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

		public static MethodInfo Find(Type type, string name)
		{
			if (cache.TryGetValue((type, name), out var m)) return m;
			for (var t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType) {
				foreach (var cand in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (cand.Name == name && cand.GetParameters().Length <= 1 && !cand.IsGenericMethodDefinition) { m = cand; if (cand.GetParameters().Length == 0) break; }
				}
			}
			cache[(type, name)] = m;
			return m;
		}

		public static bool Has(MonoBehaviour b, string name) => Find(b.GetType(), name) != null;

		public static void Invoke(MonoBehaviour b, string name, object arg = null)
		{
			var m = Find(b.GetType(), name);
			if (m == null) return;
			object result;
			try {
				result = m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException ?? e, b);
				return;
			}
			// Any message that returns an IEnumerator is run as a coroutine here, Awake included,
			// while in Unity Start may be a coroutine but Awake cannot.
			if (result is IEnumerator routine && IsAlive(b) && b.gameObject.activeInHierarchy) b.StartCoroutine(routine);
		}

		static bool IsAlive(Object o) => Object.IsAlive(o);
	}
}
