// Part of the stand-in of the Unity engine, written for this project: what Unity's player does
// and no engine API names. The host (example/ or a test) registers the scenes, starts the engine
// and runs frames; the loop calls the PlayerLoop systems, and through them the scripts' messages
// in Unity's order, coroutines, animators and the destroy queue.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.LowLevel;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineLoop
	{
		/// <summary>Simulated length of a frame, in seconds (unscaled).</summary>
		public static float FrameStep { get; set; } = 1f / 60f;
		public static bool InFrame { get; private set; }
		static bool booted;
		static int loadDepth;
		static readonly List<MethodInfo> afterSceneLoad = new List<MethodInfo>();

		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Animator> animators = new List<Animator>();
		static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<(Object obj, float time)> timedDestroys = new List<(Object, float)>();
		static readonly List<Invocation> invokes = new List<Invocation>();

		/// <summary>Every message logged through Debug, with the context object that Unity's console would select.</summary>
		public static event Action<LogType, string, Object> LogReceived;
		internal static void RaiseLog(LogType type, string text, Object context) => LogReceived?.Invoke(type, text, context);

		/// <summary>Called once per frame before the scripts (the input devices' frame).</summary>
		public static event Action InputUpdate;

		// ---- host API --------------------------------------------------------------------

		/// <summary>Calls the [RuntimeInitializeOnLoadMethod] methods of the loaded assemblies (once).</summary>
		public static void Boot()
		{
			if (booted) return;
			booted = true;
			var methods = new List<(RuntimeInitializeLoadType, MethodInfo)>();
			foreach (var asm in LoadedAssemblies()) {
				Type[] types;
				try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
				foreach (var t in types)
					foreach (var m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						var a = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
						if (a != null && m.GetParameters().Length == 0 && !m.ContainsGenericParameters) methods.Add((a.loadType, m));
					}
			}
			foreach (var (type, m) in methods.OrderBy(x => x.Item1 == RuntimeInitializeLoadType.AfterSceneLoad ? 1 : 0).ThenBy(x => LoadOrder(x.Item1))) {
				if (type == RuntimeInitializeLoadType.AfterSceneLoad) afterSceneLoad.Add(m);
				else Call(m);
			}
		}

		static int LoadOrder(RuntimeInitializeLoadType t)
		{
			switch (t) {
				case RuntimeInitializeLoadType.SubsystemRegistration: return 0;
				case RuntimeInitializeLoadType.AfterAssembliesLoaded: return 1;
				case RuntimeInitializeLoadType.BeforeSplashScreen: return 2;
				default: return 3;
			}
		}

		static void Call(MethodInfo m)
		{
			try { m.Invoke(null, null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
		}

		static IEnumerable<Assembly> LoadedAssemblies()
		{
			var seen = new Dictionary<string, Assembly>();
			var todo = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
			var entry = Assembly.GetEntryAssembly();
			if (entry != null) todo.Enqueue(entry);
			while (todo.Count > 0) {
				var a = todo.Dequeue();
				if (a.IsDynamic || seen.ContainsKey(a.FullName) || IsFramework(a.GetName().Name)) continue;
				seen[a.FullName] = a;
				foreach (var r in a.GetReferencedAssemblies()) {
					if (IsFramework(r.Name)) continue;
					try { todo.Enqueue(Assembly.Load(r)); } catch { }
				}
			}
			return seen.Values;
		}
		static bool IsFramework(string n) => n.StartsWith("System") || n.StartsWith("Microsoft") || n == "mscorlib" || n == "netstandard" || n.StartsWith("xunit") || n.StartsWith("testhost");

		/// <summary>Registers what a scene holds: build is called, when the scene loads, to create its objects.</summary>
		public static void RegisterScene(int buildIndex, string name, Action build) => SceneManager.Register(buildIndex, name, build);

		/// <summary>Starts the player: boots and loads the first scene of the build (index 0).</summary>
		public static void Start(int firstScene = 0)
		{
			Boot();
			SceneManager.LoadNow(SceneManager.RegistrationAt(firstScene), LoadSceneMode.Single, null);
			foreach (var m in afterSceneLoad) Call(m);
			afterSceneLoad.Clear();
		}

		/// <summary>Objects created inside wake together at the end (Awake, OnEnable), as a scene's or a prefab's do,
		/// so the fields set inside are there when Awake runs.</summary>
		public static void Load(Action build)
		{
			loadDepth++;
			try { build(); }
			finally { loadDepth--; }
			if (loadDepth == 0)
				foreach (var o in Object.live.ToArray())
					if (o is GameObject g && Object.IsAlive(g) && g.transform.parent == null && g.activeInHierarchy) ActivateTree(g);
		}

		/// <summary>Sets a serialized field by name, private or inherited, as the scene loader does.</summary>
		public static void Set(object target, string field, object value)
		{
			var f = FindField(target.GetType(), field) ?? throw new MissingFieldException(target.GetType().Name, field);
			f.SetValue(target, value);
		}
		/// <summary>The editor's OnValidate message to an asset, as when its fields are edited in the inspector.</summary>
		public static void Validate(ScriptableObject asset) => asset.Invoke("OnValidate");
		public static T Get<T>(object target, string field)
		{
			var f = FindField(target.GetType(), field) ?? throw new MissingFieldException(target.GetType().Name, field);
			return (T)f.GetValue(target);
		}
		internal static FieldInfo FindField(Type t, string name)
		{
			for (; t != null; t = t.BaseType) {
				var f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (f != null) return f;
			}
			return null;
		}

		public static void Frame()
		{
			if (!booted) Boot();
			InFrame = true;
			try {
				FlushDestroys();
				var loop = LowLevel.PlayerLoop.GetCurrentPlayerLoop();
				foreach (var phase in loop.subSystemList ?? Array.Empty<PlayerLoopSystem>()) {
					if (phase.type == typeof(UnityEngine.PlayerLoop.FixedUpdate)) {
						while (Time.fixedTimeValue + Time.fixedDeltaTime <= Time.scaledTime + 1e-5f) {
							Time.fixedTimeValue += Time.fixedDeltaTime;
							Time.inFixedStep = true;
							try { Run(phase); } finally { Time.inFixedStep = false; }
						}
					}
					else Run(phase);
				}
			}
			finally { InFrame = false; }
		}

		static void Run(PlayerLoopSystem s)
		{
			if (s.updateDelegate != null) {
				try { s.updateDelegate(); }
				catch (Exception e) { Debug.LogException(e); }
			}
			if (s.subSystemList != null) foreach (var sub in s.subSystemList) Run(sub);
		}

		public static void Run(int frames)
		{
			for (int i = 0; i < frames && !Application.quitRequested; i++) Frame();
		}
		public static void RunSeconds(float seconds)
		{
			var end = Time.unscaledTime + seconds;
			while (Time.unscaledTime < end - 1e-6f && !Application.quitRequested) Frame();
		}
		/// <summary>Runs frames until the condition holds; false when maxFrames ran out first.</summary>
		public static bool RunUntil(Func<bool> condition, int maxFrames = 100000)
		{
			for (int i = 0; i < maxFrames; i++) {
				if (condition()) return true;
				Frame();
			}
			return condition();
		}

		/// <summary>Names a project layer (8 to 31), as the project's tag settings would, for LayerMask and Physics2D.</summary>
		public static void DefineLayer(int layer, string name) => LayerMask.names[layer] = name;

		/// <summary>The next GUI pass, the first GUI.Button drawn with this text returns true.</summary>
		public static void PressGUIButton(string text) => GUI.Press(text);

		/// <summary>A click on a UI button: its onClick runs if it is active and interactable.</summary>
		public static void Click(UI.Button button) => button.Press();

		/// <summary>Back to a fresh player: every object destroyed, no scene, time at zero. The PlayerLoop
		/// systems (UniTask's) stay.</summary>
		public static void Reset()
		{
			foreach (var o in Object.live.ToArray())
				if (o is GameObject g && Object.IsAlive(g) && g.transform.parent == null) g.DestroyNow();
			foreach (var o in Object.live.ToArray()) o.DestroyNow();
			behaviours.Clear(); coroutines.Clear(); animators.Clear(); startQueue.Clear();
			destroyQueue.Clear(); timedDestroys.Clear(); invokes.Clear();
			SceneManager.Reset();
			Application.Reset();
			PlayerPrefs.Unload();
			InputSystem.InputSystem.Reset();
			Time.Reset();
			Random.InitState(0);
			LayerMask.ResetNames();
			GUI.EndPass();
			Cursor.lockState = CursorLockMode.None;
			Cursor.visible = true;
		}

		// ---- lifecycle -------------------------------------------------------------------

		internal static void Guard(Object context, Action a)
		{
			try { a(); }
			catch (Exception e) { Debug.LogException(e, context); }
		}

		internal static void ComponentAdded(Component c)
		{
			if (loadDepth > 0 || !c.gameObject.activeInHierarchy) return;
			Wake(c);
		}

		static void Wake(Component c)
		{
			if (!c.awoken) {
				c.awoken = true;
				if (c is MonoBehaviour mb) behaviours.Add(mb);
				Guard(c, c.EngineAwake);
			}
			if (Object.IsAlive(c) && c.gameObject.activeInHierarchy && c.SelfEnabled && !c.enableCalled) {
				c.enableCalled = true;
				Guard(c, c.EngineEnable);
			}
		}

		internal static void ActivateTree(GameObject g)
		{
			if (loadDepth > 0) return;
			if (!Object.IsAlive(g) || !g.activeInHierarchy) return;
			foreach (var c in g.components.ToArray()) {
				if (!Object.IsAlive(c) || !g.activeInHierarchy) continue;
				Wake(c);
			}
			foreach (var child in g.transform.children.ToArray()) ActivateTree(child.gameObject);
		}

		internal static void DeactivateTree(GameObject g, bool onlySelf = false)
		{
			if (!onlySelf) foreach (var child in g.transform.children.ToArray())
				if (child.gameObject.activeSelf) DeactivateTree(child.gameObject);
			foreach (var c in g.components.ToArray()) {
				if (!Object.IsAlive(c)) continue;
				if (c.enableCalled) { c.enableCalled = false; Guard(c, c.EngineDisable); }
				if (c is MonoBehaviour mb) mb.StopAllCoroutines();
			}
		}

		internal static void EnableComponent(Behaviour b)
		{
			if (b.enableCalled) return;
			b.enableCalled = true;
			Guard(b, b.EngineEnable);
		}

		internal static void QueueStart(MonoBehaviour mb)
		{
			if (!startQueue.Contains(mb)) startQueue.Add(mb);
		}

		internal static void RunStarts()
		{
			while (startQueue.Count > 0) {
				var batch = startQueue.ToArray();
				startQueue.Clear();
				foreach (var mb in batch) {
					if (!Object.IsAlive(mb) || mb.started || !mb.isActiveAndEnabled) continue;
					mb.started = true;
					Messages.Invoke(mb, "Start");
				}
			}
		}

		static void Dispatch(string message)
		{
			RunStarts();
			foreach (var mb in behaviours.ToArray()) {
				if (!Object.IsAlive(mb) || !mb.started || !mb.isActiveAndEnabled) continue;
				if (Messages.Has(mb, message)) Messages.Invoke(mb, message);
			}
		}

		// ---- player loop systems ---------------------------------------------------------

		internal static void UpdateTime()
		{
			Time.frameCount++;
			Time.unscaledDelta = FrameStep;
			Time.scaledDelta = Math.Min(FrameStep, Time.maximumDeltaTime) * Time.timeScale;
			Time.scaledTime += Time.scaledDelta;
			Time.unscaledTimeValue += FrameStep;
		}

		internal static void LoadPendingScenes() => SceneManager.LoadPending();

		internal static void UpdateInput() => InputUpdate?.Invoke();

		internal static void RunFixedUpdate()
		{
			Dispatch("FixedUpdate");
			StepCoroutines(Coroutine.Wait.FixedUpdate);
			FlushDestroys();
		}

		internal static void RunUpdate()
		{
			Dispatch("Update");
			FlushDestroys();
		}

		internal static void RunCoroutines()
		{
			StepCoroutines(Coroutine.Wait.NextFrame);
			RunInvokes();
			FlushDestroys();
		}

		internal static void RunAnimators()
		{
			foreach (var a in animators.ToArray())
				if (a.isActiveAndEnabled) Guard(a, () => a.EngineTick(a.updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime));
		}

		internal static void RunLateUpdate()
		{
			Dispatch("LateUpdate");
			FlushDestroys();
		}

		internal static void RunGUI()
		{
			foreach (var mb in behaviours.ToArray()) {
				if (!Object.IsAlive(mb) || !mb.started || !mb.isActiveAndEnabled || !Messages.Has(mb, "OnGUI")) continue;
				Messages.Invoke(mb, "OnGUI");
			}
			GUI.EndPass();
		}

		internal static void RunEndOfFrame()
		{
			StepCoroutines(Coroutine.Wait.EndOfFrame);
			foreach (var (obj, time) in timedDestroys.ToArray())
				if (Time.time >= time) { timedDestroys.Remove((obj, time)); Object.Destroy(obj); }
			FlushDestroys();
		}

		static void StepCoroutines(Coroutine.Wait phase)
		{
			foreach (var c in coroutines.ToArray())
				if (c.IsDue(phase) && Object.IsAlive(c.owner)) c.Step();
		}

		// ---- destroy queue and Invoke ----------------------------------------------------

		internal static void QueueDestroy(Object o) => destroyQueue.Add(o);
		internal static void DestroyLater(Object o, float time) => timedDestroys.Add((o, time));

		static void FlushDestroys()
		{
			while (destroyQueue.Count > 0) {
				var batch = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (var o in batch) if (Object.IsAlive(o)) o.DestroyNow();
			}
			behaviours.RemoveAll(b => b.destroyed);
		}

		class Invocation { public MonoBehaviour target; public string method; public float due; public float repeat; }

		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat) =>
			invokes.Add(new Invocation { target = mb, method = method, due = Time.time + time, repeat = repeat });
		internal static void CancelInvoke(MonoBehaviour mb, string method) => invokes.RemoveAll(i => i.target == (object)mb && (method == null || i.method == method));
		internal static bool IsInvoking(MonoBehaviour mb, string method) => invokes.Any(i => i.target == (object)mb && (method == null || i.method == method));

		static void RunInvokes()
		{
			foreach (var i in invokes.ToArray()) {
				if (!Object.IsAlive(i.target)) { invokes.Remove(i); continue; }
				if (Time.time < i.due) continue;
				if (i.repeat > 0f) i.due += i.repeat; else invokes.Remove(i);
				Messages.Invoke(i.target, i.method);
			}
		}
	}
}
