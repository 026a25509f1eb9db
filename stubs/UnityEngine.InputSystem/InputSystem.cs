// Stand-in of Unity's Input System package (the InputSystem class), written for this project: the
// devices, and the input update that the player loop runs once per frame before the scripts
// (EngineLoop.InputUpdate). An update takes the values queued on the controls since the last one,
// then runs the interactive rebinds and the enabled actions.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
	public enum InputDeviceChange { Added, Removed }

	public static class InputSystem
	{
		static readonly List<InputDevice> s_devices = new List<InputDevice>();
		static int nextDeviceId;
		internal static int updateCount;
		internal static readonly List<InputAction> enabledActions = new List<InputAction>();
		internal static readonly List<InputActionRebindingExtensions.RebindingOperation> rebinds = new List<InputActionRebindingExtensions.RebindingOperation>();

		static InputSystem()
		{
			EngineLoop.InputUpdate += Update;
			AddDevice<Keyboard>();
			AddDevice<Mouse>();
		}

		/// <summary>Makes sure the default devices exist and the loop runs the updates.</summary>
		internal static void EnsureInit() { }

		public static IReadOnlyList<InputDevice> devices { get { EnsureInit(); return s_devices; } }

		public static event Action<InputDevice, InputDeviceChange> onDeviceChange;

		public static TDevice AddDevice<TDevice>(string name = null) where TDevice : InputDevice
		{
			var device = (TDevice)Activator.CreateInstance(typeof(TDevice));
			if (name != null) device.name = name;
			AddDevice(device);
			return device;
		}

		public static void AddDevice(InputDevice device)
		{
			if (device.added) return;
			// A second device of a layout is named with a number: Gamepad, Gamepad1, …
			var baseName = device.name;
			for (int n = 1; s_devices.Exists(d => string.Equals(d.name, device.name, StringComparison.OrdinalIgnoreCase)); n++)
				device.name = baseName + n;
			device.deviceId = ++nextDeviceId;
			device.added = true;
			s_devices.Add(device);
			ControlPath.Invalidate();
			device.OnAdded();
			device.MakeCurrent();
			onDeviceChange?.Invoke(device, InputDeviceChange.Added);
		}

		public static void RemoveDevice(InputDevice device)
		{
			if (device == null || !device.added) return;
			s_devices.Remove(device);
			device.added = false;
			ControlPath.Invalidate();
			device.OnRemoved();
			onDeviceChange?.Invoke(device, InputDeviceChange.Removed);
		}

		/// <summary>A fresh player's devices (EngineLoop.Reset): a new keyboard and mouse, no gamepad, no action enabled.</summary>
		internal static void Reset()
		{
			foreach (var device in s_devices.ToArray()) RemoveDevice(device);
			foreach (var action in enabledActions.ToArray()) action.Disable();
			rebinds.Clear();
			AddDevice<Keyboard>();
			AddDevice<Mouse>();
		}

		/// <summary>One input update: what the player loop runs each frame.</summary>
		public static void Update()
		{
			updateCount++;
			foreach (var device in s_devices.ToArray())
				if (device.ApplyQueued()) {
					device.lastUpdateTime = Time.realtimeSinceStartupAsDouble;
					// The gamepad used last becomes the current one.
					if (device is Gamepad) device.MakeCurrent();
				}
			foreach (var op in rebinds.ToArray()) op.OnUpdate();
			foreach (var action in enabledActions.ToArray())
				if (action.enabled) action.OnUpdate();
		}
	}

	/// <summary>
	/// Control paths: "&lt;Keyboard&gt;/space" (by layout, the device class or a base of it),
	/// "/Gamepad1/dpad/up" (by device name), "*" for any device or control; names match without case.
	/// </summary>
	internal static class ControlPath
	{
		static readonly Dictionary<string, List<InputControl>> resolved = new Dictionary<string, List<InputControl>>();

		internal static void Invalidate() => resolved.Clear();

		/// <summary>The controls of the connected devices that the path names.</summary>
		internal static List<InputControl> Resolve(string path)
		{
			if (string.IsNullOrEmpty(path)) return new List<InputControl>();
			if (resolved.TryGetValue(path, out var list)) return list;
			list = new List<InputControl>();
			foreach (var d in InputSystem.devices)
				foreach (var c in d.Tree())
					if (Matches(path, c, false)) list.Add(c);
			resolved[path] = list;
			return list;
		}

		/// <summary>Whether the path names the control or, with prefix, one of its parents.</summary>
		internal static bool Matches(string path, InputControl control, bool prefix)
		{
			if (string.IsNullOrEmpty(path)) return false;
			var parts = path.TrimStart('/').Split('/');
			var chain = new List<InputControl>();
			for (var c = control; c != null; c = c.parent) chain.Insert(0, c);
			if (prefix ? chain.Count < parts.Length : chain.Count != parts.Length) return false;
			if (!MatchesDevice(parts[0], chain[0] as InputDevice)) return false;
			for (int i = 1; i < parts.Length; i++)
				if (parts[i] != "*" && !string.Equals(parts[i], chain[i].name, StringComparison.OrdinalIgnoreCase)) return false;
			return true;
		}

		static bool MatchesDevice(string part, InputDevice device)
		{
			if (device == null) return false;
			if (part == "*") return true;
			if (part.StartsWith("<")) {
				var end = part.IndexOf('>');
				var layout = end < 0 ? part.Substring(1) : part.Substring(1, end - 1);
				for (var t = device.GetType(); t != null && t != typeof(InputControl); t = t.BaseType)
					if (string.Equals(t.Name, layout, StringComparison.OrdinalIgnoreCase)) return true;
				return false;
			}
			return string.Equals(part, device.name, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>The path of a control by its device's layout, as a binding writes it: "&lt;Keyboard&gt;/space".</summary>
		internal static string LayoutPath(InputControl control)
		{
			var device = control.device;
			var rel = control.path.Substring(device.path.Length);
			return "<" + device.GetType().Name + ">" + rel;
		}
	}
}
