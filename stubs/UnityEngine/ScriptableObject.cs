// Stand-in of the Unity engine (ScriptableObject), written for this project: a data asset that
// receives Awake and OnEnable when created, OnDisable and OnDestroy when destroyed (OnValidate when
// the host says its fields were edited).
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.Wake();
			return so;
		}
		internal void Wake()
		{
			Invoke("Awake");
			Invoke("OnEnable");
		}
		internal override void DestroyNow()
		{
			Invoke("OnDisable");
			Invoke("OnDestroy");
			base.DestroyNow();
		}
		internal void Invoke(string message)
		{
			for (var t = GetType(); t != null && t != typeof(ScriptableObject); t = t.BaseType) {
				var m = t.GetMethod(message, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m == null) continue;
				try { m.Invoke(this, null); }
				catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, this); }
				return;
			}
		}
	}
}
