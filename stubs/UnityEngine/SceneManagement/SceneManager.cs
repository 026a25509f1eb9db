// Stand-in of the Unity engine (UnityEngine.SceneManagement), written for this project: scenes by
// build index or name, as the host registers them; loading one unloads the objects of the scene
// left, but the DontDestroyOnLoad ones.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }
	public enum UnloadSceneOptions { None, UnloadAllEmbeddedSceneObjects }

	internal sealed class SceneData
	{
		public int handle;
		public string name;
		public int buildIndex = -1;
		public bool isLoaded;
	}

	public struct Scene : IEquatable<Scene>
	{
		internal SceneData data;
		internal Scene(SceneData d) { data = d; }
		public int handle => data?.handle ?? 0;
		public string name => data?.name;
		/// <summary>
		/// The path is always built from the scene name under a fixed Assets/Scenes folder, not
		/// taken from a real asset path as in Unity.
		/// </summary>
		public string path => data == null ? null : "Assets/Scenes/" + data.name + ".unity";
		public int buildIndex => data?.buildIndex ?? -1;
		public bool isLoaded => data?.isLoaded ?? false;
		public bool IsValid() => data != null;
		public int rootCount => GetRootGameObjects().Length;
		public GameObject[] GetRootGameObjects()
		{
			var d = data;
			return Object.live.OfType<GameObject>().Where(g => Object.IsAlive(g) && g.transform.parent == null && g.sceneRef.data == d && d != null).ToArray();
		}
		public void GetRootGameObjects(List<GameObject> list) { list.Clear(); list.AddRange(GetRootGameObjects()); }
		public static bool operator ==(Scene a, Scene b) => a.data == b.data;
		public static bool operator !=(Scene a, Scene b) => a.data != b.data;
		public bool Equals(Scene o) => data == o.data;
		public override bool Equals(object o) => o is Scene s && Equals(s);
		public override int GetHashCode() => handle;
	}

	public static class SceneManager
	{
		class Registration { public int index; public string name; public Action build; }
		class Pending { public Registration reg; public LoadSceneMode mode; public AsyncOperation op; }

		static readonly List<Registration> registry = new List<Registration>();
		static readonly List<SceneData> loaded = new List<SceneData>();
		static readonly List<Pending> pending = new List<Pending>();
		static int nextHandle;
		static SceneData active = NewScene("Untitled", -1);
		static SceneData building;
		internal static readonly Scene dontDestroyScene = new Scene(new SceneData { handle = -1, name = "DontDestroyOnLoad", isLoaded = true });

		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static event Action<Scene> sceneUnloaded;
		public static event Action<Scene, Scene> activeSceneChanged;

		static SceneData NewScene(string name, int index)
		{
			var d = new SceneData { handle = ++nextHandle, name = name, buildIndex = index, isLoaded = true };
			loaded.Add(d);
			return d;
		}

		internal static Scene CreationScene => new Scene(building ?? active);

		internal static void Register(int index, string name, Action build)
		{
			registry.RemoveAll(r => r.index == index);
			registry.Add(new Registration { index = index, name = name, build = build });
		}

		internal static void Reset()
		{
			registry.Clear(); loaded.Clear(); pending.Clear();
			active = NewScene("Untitled", -1);
			building = null;
			sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null;
		}

		static Registration Find(int index) => registry.FirstOrDefault(r => r.index == index);
		static Registration Find(string name) => registry.FirstOrDefault(r => r.name == name || "Assets/Scenes/" + r.name + ".unity" == name);
		internal static object RegistrationAt(int index) => Find(index) ?? throw new InvalidOperationException("no scene registered at build index " + index);

		public static int sceneCount => loaded.Count;
		public static int loadedSceneCount => loaded.Count;
		public static int sceneCountInBuildSettings => registry.Count;
		public static Scene GetActiveScene() => new Scene(active);
		public static bool SetActiveScene(Scene s)
		{
			if (s.data == null || !loaded.Contains(s.data)) return false;
			var old = active;
			active = s.data;
			activeSceneChanged?.Invoke(new Scene(old), s);
			return true;
		}
		public static Scene GetSceneAt(int i) => new Scene(loaded[i]);
		public static Scene GetSceneByName(string name) => new Scene(loaded.FirstOrDefault(d => d.name == name));
		public static Scene GetSceneByBuildIndex(int index) => new Scene(loaded.FirstOrDefault(d => d.buildIndex == index));
		public static void MoveGameObjectToScene(GameObject go, Scene scene) => go.MoveToScene(scene);
		public static Scene CreateScene(string name) => new Scene(NewScene(name, -1));

		public static void LoadScene(int index) => LoadScene(index, LoadSceneMode.Single);
		public static void LoadScene(int index, LoadSceneMode mode) => Queue(Find(index), mode, "build index " + index);
		public static void LoadScene(string name) => LoadScene(name, LoadSceneMode.Single);
		public static void LoadScene(string name, LoadSceneMode mode) => Queue(Find(name), mode, "'" + name + "'");
		public static AsyncOperation LoadSceneAsync(int index) => LoadSceneAsync(index, LoadSceneMode.Single);
		public static AsyncOperation LoadSceneAsync(int index, LoadSceneMode mode) => Queue(Find(index), mode, "build index " + index);
		public static AsyncOperation LoadSceneAsync(string name) => LoadSceneAsync(name, LoadSceneMode.Single);
		public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode) => Queue(Find(name), mode, "'" + name + "'");

		static AsyncOperation Queue(Registration reg, LoadSceneMode mode, string what)
		{
			if (reg == null) {
				Debug.LogError("Scene " + what + " couldn't be loaded because it has not been added to the build settings");
				return null;
			}
			// A queued load reports a fixed progress of 0.9 and completes only when LoadPending
			// runs, with no gradual progress as in Unity.
			var op = new AsyncOperation { progress = 0.9f };
			pending.Add(new Pending { reg = reg, mode = mode, op = op });
			return op;
		}

		internal static void LoadPending()
		{
			foreach (var p in pending.ToArray()) {
				if (!p.op.allowSceneActivation) continue;
				pending.Remove(p);
				LoadNow(p.reg, p.mode, p.op);
			}
		}

		internal static void LoadNow(object registration, LoadSceneMode mode, AsyncOperation op)
		{
			var reg = (Registration)registration;
			if (mode == LoadSceneMode.Single)
				foreach (var d in loaded.ToArray()) Unload(d);
			var data = NewScene(reg.name, reg.index);
			var old = active;
			if (mode == LoadSceneMode.Single || active == null) active = data;
			building = data;
			try { EngineLoop.Load(reg.build ?? (() => { })); }
			finally { building = null; }
			Time.levelLoadTime = Time.scaledTime;
			if (old != active) activeSceneChanged?.Invoke(new Scene(old), new Scene(active));
			sceneLoaded?.Invoke(new Scene(data), mode);
			op?.Complete();
		}

		static void Unload(SceneData d)
		{
			foreach (var g in new Scene(d).GetRootGameObjects()) g.DestroyNow();
			d.isLoaded = false;
			loaded.Remove(d);
			if (active == d) active = null;
			sceneUnloaded?.Invoke(new Scene(d));
		}

		public static AsyncOperation UnloadSceneAsync(Scene scene) => UnloadSceneAsync(scene, UnloadSceneOptions.None);
		/// <summary>
		/// options is ignored, and the unload happens at once with an already completed operation,
		/// even for the last loaded scene, whereas Unity unloads asynchronously and refuses to
		/// unload the last scene.
		/// </summary>
		public static AsyncOperation UnloadSceneAsync(Scene scene, UnloadSceneOptions options)
		{
			if (scene.data == null || !loaded.Contains(scene.data)) return null;
			Unload(scene.data);
			if (active == null && loaded.Count > 0) active = loaded[0];
			var op = new AsyncOperation();
			op.Complete();
			return op;
		}
		public static AsyncOperation UnloadSceneAsync(string name) => UnloadSceneAsync(GetSceneByName(name));
		public static AsyncOperation UnloadSceneAsync(int index) => UnloadSceneAsync(GetSceneByBuildIndex(index));
	}

	public static class SceneUtility
	{
		public static string GetScenePathByBuildIndex(int index) => SceneManager.GetSceneByBuildIndex(index).path;
	}
}
