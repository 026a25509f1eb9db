// Stand-in of Unity's Input System package (the devices: InputDevice, Keyboard, Gamepad, Mouse),
// written for this project. A keyboard and a mouse are there from the start; a gamepad only once
// the host or a test adds one (InputSystem.AddDevice<Gamepad>()). The host presses their controls
// (see Controls.cs).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
	public class InputDevice : InputControl
	{
		public InputDevice() : base(null, null) { name = GetType().Name; }

		public int deviceId { get; internal set; }
		/// <summary>When input of the device last came (Time.realtimeSinceStartup of that update).</summary>
		public double lastUpdateTime { get; internal set; }
		public bool added { get; internal set; }

		public virtual void MakeCurrent() { }
		internal virtual void OnAdded() { }
		internal virtual void OnRemoved() { }

		internal override object ReadValueAsObject() => null;
		internal override float EvaluateMagnitude() => 0f;
		internal override bool ApplyQueued()
		{
			bool any = false;
			foreach (var c in Tree())
				if (c != this && c.ApplyQueued()) any = true;
			return any;
		}
	}

	/// <summary>
	/// Typed text comes only through the key controls: there is no onTextInput event, which Unity's
	/// Keyboard raises for each character typed.
	/// </summary>
	public class Keyboard : InputDevice
	{
		static Keyboard s_current;
		public static Keyboard current { get { InputSystem.EnsureInit(); return s_current; } }

		readonly KeyControl[] keys;

		public Keyboard()
		{
			anyKey = new AnyKeyControl("anyKey", this) { displayName = "Any Key" };
			var all = (Key[])Enum.GetValues(typeof(Key));
			keys = new KeyControl[all.Length - 1];
			foreach (var k in all)
				if (k != Key.None) keys[(int)k - 1] = new KeyControl(ControlName(k), this, k) { displayName = DisplayName(k) };
		}

		public AnyKeyControl anyKey { get; }
		public IReadOnlyList<KeyControl> allKeys => keys;

		/// <summary>The control of a key; Key.None or an unknown value throws ArgumentOutOfRangeException.</summary>
		public KeyControl this[Key key] {
			get {
				int i = (int)key - 1;
				if (i < 0 || i >= keys.Length) throw new ArgumentOutOfRangeException(nameof(key), key, "not a key of the keyboard");
				return keys[i];
			}
		}

		public override void MakeCurrent() => s_current = this;
		internal override void OnRemoved() { if (s_current == this) s_current = null; }

		internal override bool ApplyQueued()
		{
			bool any = base.ApplyQueued();
			bool held = false;
			foreach (var k in keys) held |= k.isPressed;
			if (held != anyKey.isPressed) anyKey.Set(held ? 1f : 0f);
			return any;
		}

		/// <summary>Path name of a key: the enum name in lowerCamel, digits as numbers, OEMn as is.</summary>
		static string ControlName(Key k)
		{
			if (k >= Key.Digit1 && k <= Key.Digit9) return ((int)k - (int)Key.Digit1 + 1).ToString();
			if (k == Key.Digit0) return "0";
			var n = k.ToString();
			if (n.StartsWith("OEM")) return n;
			return char.ToLowerInvariant(n[0]) + n.Substring(1);
		}

		/// <summary>What a US keyboard prints on the key.</summary>
		static string DisplayName(Key k)
		{
			// These names are fixed to the US layout, while in Unity the display names of keys
			// come from the system's current keyboard layout and change with it.
			switch (k) {
				case Key.Backquote: return "`";
				case Key.Quote: return "'";
				case Key.Semicolon: return ";";
				case Key.Comma: return ",";
				case Key.Period: return ".";
				case Key.Slash: return "/";
				case Key.Backslash: return "\\";
				case Key.LeftBracket: return "[";
				case Key.RightBracket: return "]";
				case Key.Minus: return "-";
				case Key.Equals: return "=";
			}
			if (k >= Key.Digit1 && k <= Key.Digit0) return ControlName(k);
			// "LeftShift" -> "Left Shift", "Numpad0" -> "Numpad 0"
			var n = k.ToString();
			var b = new StringBuilder();
			for (int i = 0; i < n.Length; i++) {
				if (i > 0 && char.IsLower(n[i - 1]) && (char.IsUpper(n[i]) || char.IsDigit(n[i]))) b.Append(' ');
				b.Append(n[i]);
			}
			return b.ToString();
		}

		public KeyControl spaceKey => this[Key.Space];
		public KeyControl enterKey => this[Key.Enter];
		public KeyControl tabKey => this[Key.Tab];
		public KeyControl backquoteKey => this[Key.Backquote];
		public KeyControl quoteKey => this[Key.Quote];
		public KeyControl semicolonKey => this[Key.Semicolon];
		public KeyControl commaKey => this[Key.Comma];
		public KeyControl periodKey => this[Key.Period];
		public KeyControl slashKey => this[Key.Slash];
		public KeyControl backslashKey => this[Key.Backslash];
		public KeyControl leftBracketKey => this[Key.LeftBracket];
		public KeyControl rightBracketKey => this[Key.RightBracket];
		public KeyControl minusKey => this[Key.Minus];
		public KeyControl equalsKey => this[Key.Equals];
		public KeyControl aKey => this[Key.A];
		public KeyControl bKey => this[Key.B];
		public KeyControl cKey => this[Key.C];
		public KeyControl dKey => this[Key.D];
		public KeyControl eKey => this[Key.E];
		public KeyControl fKey => this[Key.F];
		public KeyControl gKey => this[Key.G];
		public KeyControl hKey => this[Key.H];
		public KeyControl iKey => this[Key.I];
		public KeyControl jKey => this[Key.J];
		public KeyControl kKey => this[Key.K];
		public KeyControl lKey => this[Key.L];
		public KeyControl mKey => this[Key.M];
		public KeyControl nKey => this[Key.N];
		public KeyControl oKey => this[Key.O];
		public KeyControl pKey => this[Key.P];
		public KeyControl qKey => this[Key.Q];
		public KeyControl rKey => this[Key.R];
		public KeyControl sKey => this[Key.S];
		public KeyControl tKey => this[Key.T];
		public KeyControl uKey => this[Key.U];
		public KeyControl vKey => this[Key.V];
		public KeyControl wKey => this[Key.W];
		public KeyControl xKey => this[Key.X];
		public KeyControl yKey => this[Key.Y];
		public KeyControl zKey => this[Key.Z];
		public KeyControl digit1Key => this[Key.Digit1];
		public KeyControl digit2Key => this[Key.Digit2];
		public KeyControl digit3Key => this[Key.Digit3];
		public KeyControl digit4Key => this[Key.Digit4];
		public KeyControl digit5Key => this[Key.Digit5];
		public KeyControl digit6Key => this[Key.Digit6];
		public KeyControl digit7Key => this[Key.Digit7];
		public KeyControl digit8Key => this[Key.Digit8];
		public KeyControl digit9Key => this[Key.Digit9];
		public KeyControl digit0Key => this[Key.Digit0];
		/// <summary>
		/// There are no shiftKey, ctrlKey or altKey controls here; Unity's Keyboard has them, and
		/// each reads as pressed while either side's key is held.
		/// </summary>
		public KeyControl leftShiftKey => this[Key.LeftShift];
		public KeyControl rightShiftKey => this[Key.RightShift];
		public KeyControl leftAltKey => this[Key.LeftAlt];
		public KeyControl rightAltKey => this[Key.RightAlt];
		public KeyControl leftCtrlKey => this[Key.LeftCtrl];
		public KeyControl rightCtrlKey => this[Key.RightCtrl];
		public KeyControl leftMetaKey => this[Key.LeftMeta];
		public KeyControl rightMetaKey => this[Key.RightMeta];
		public KeyControl contextMenuKey => this[Key.ContextMenu];
		public KeyControl escapeKey => this[Key.Escape];
		public KeyControl leftArrowKey => this[Key.LeftArrow];
		public KeyControl rightArrowKey => this[Key.RightArrow];
		public KeyControl upArrowKey => this[Key.UpArrow];
		public KeyControl downArrowKey => this[Key.DownArrow];
		public KeyControl backspaceKey => this[Key.Backspace];
		public KeyControl pageDownKey => this[Key.PageDown];
		public KeyControl pageUpKey => this[Key.PageUp];
		public KeyControl homeKey => this[Key.Home];
		public KeyControl endKey => this[Key.End];
		public KeyControl insertKey => this[Key.Insert];
		public KeyControl deleteKey => this[Key.Delete];
		public KeyControl capsLockKey => this[Key.CapsLock];
		public KeyControl numLockKey => this[Key.NumLock];
		public KeyControl printScreenKey => this[Key.PrintScreen];
		public KeyControl scrollLockKey => this[Key.ScrollLock];
		public KeyControl pauseKey => this[Key.Pause];
		public KeyControl numpadEnterKey => this[Key.NumpadEnter];
		public KeyControl numpadDivideKey => this[Key.NumpadDivide];
		public KeyControl numpadMultiplyKey => this[Key.NumpadMultiply];
		public KeyControl numpadPlusKey => this[Key.NumpadPlus];
		public KeyControl numpadMinusKey => this[Key.NumpadMinus];
		public KeyControl numpadPeriodKey => this[Key.NumpadPeriod];
		public KeyControl numpadEqualsKey => this[Key.NumpadEquals];
		public KeyControl numpad0Key => this[Key.Numpad0];
		public KeyControl numpad1Key => this[Key.Numpad1];
		public KeyControl numpad2Key => this[Key.Numpad2];
		public KeyControl numpad3Key => this[Key.Numpad3];
		public KeyControl numpad4Key => this[Key.Numpad4];
		public KeyControl numpad5Key => this[Key.Numpad5];
		public KeyControl numpad6Key => this[Key.Numpad6];
		public KeyControl numpad7Key => this[Key.Numpad7];
		public KeyControl numpad8Key => this[Key.Numpad8];
		public KeyControl numpad9Key => this[Key.Numpad9];
		public KeyControl f1Key => this[Key.F1];
		public KeyControl f2Key => this[Key.F2];
		public KeyControl f3Key => this[Key.F3];
		public KeyControl f4Key => this[Key.F4];
		public KeyControl f5Key => this[Key.F5];
		public KeyControl f6Key => this[Key.F6];
		public KeyControl f7Key => this[Key.F7];
		public KeyControl f8Key => this[Key.F8];
		public KeyControl f9Key => this[Key.F9];
		public KeyControl f10Key => this[Key.F10];
		public KeyControl f11Key => this[Key.F11];
		public KeyControl f12Key => this[Key.F12];
		public KeyControl oem1Key => this[Key.OEM1];
		public KeyControl oem2Key => this[Key.OEM2];
		public KeyControl oem3Key => this[Key.OEM3];
		public KeyControl oem4Key => this[Key.OEM4];
		public KeyControl oem5Key => this[Key.OEM5];
	}

	/// <summary>
	/// Only the main controls are here: Unity's Gamepad also has the aliases aButton, bButton,
	/// xButton, yButton, crossButton and the like, and rumble through SetMotorSpeeds.
	/// </summary>
	public class Gamepad : InputDevice
	{
		static Gamepad s_current;
		static readonly List<Gamepad> s_all = new List<Gamepad>();

		/// <summary>The gamepad last added or last used; null while none is connected.</summary>
		public static Gamepad current { get { InputSystem.EnsureInit(); return s_current; } }
		public static IReadOnlyList<Gamepad> all { get { InputSystem.EnsureInit(); return s_all; } }

		public Gamepad()
		{
			buttonSouth = new ButtonControl("buttonSouth", this) { displayName = "Button South" };
			buttonEast = new ButtonControl("buttonEast", this) { displayName = "Button East" };
			buttonNorth = new ButtonControl("buttonNorth", this) { displayName = "Button North" };
			buttonWest = new ButtonControl("buttonWest", this) { displayName = "Button West" };
			startButton = new ButtonControl("start", this) { displayName = "Start" };
			selectButton = new ButtonControl("select", this) { displayName = "Select" };
			leftShoulder = new ButtonControl("leftShoulder", this) { displayName = "Left Shoulder" };
			rightShoulder = new ButtonControl("rightShoulder", this) { displayName = "Right Shoulder" };
			leftTrigger = new ButtonControl("leftTrigger", this) { displayName = "Left Trigger" };
			rightTrigger = new ButtonControl("rightTrigger", this) { displayName = "Right Trigger" };
			leftStickButton = new ButtonControl("leftStickPress", this) { displayName = "Left Stick Press" };
			rightStickButton = new ButtonControl("rightStickPress", this) { displayName = "Right Stick Press" };
			leftStick = new StickControl("leftStick", this) { displayName = "Left Stick" };
			rightStick = new StickControl("rightStick", this) { displayName = "Right Stick" };
			dpad = new DpadControl("dpad", this) { displayName = "D-Pad" };
		}

		public ButtonControl buttonSouth { get; }
		public ButtonControl buttonEast { get; }
		public ButtonControl buttonNorth { get; }
		public ButtonControl buttonWest { get; }
		public ButtonControl startButton { get; }
		public ButtonControl selectButton { get; }
		public ButtonControl leftShoulder { get; }
		public ButtonControl rightShoulder { get; }
		public ButtonControl leftTrigger { get; }
		public ButtonControl rightTrigger { get; }
		public ButtonControl leftStickButton { get; }
		public ButtonControl rightStickButton { get; }
		public StickControl leftStick { get; }
		public StickControl rightStick { get; }
		public DpadControl dpad { get; }

		public override void MakeCurrent() => s_current = this;

		internal override void OnAdded() { if (!s_all.Contains(this)) s_all.Add(this); }
		internal override void OnRemoved()
		{
			s_all.Remove(this);
			if (s_current == this) s_current = s_all.Count > 0 ? s_all[s_all.Count - 1] : null;
		}
	}

	/// <summary>
	/// Derives straight from InputDevice, while Unity's Mouse is a Pointer and also has delta,
	/// middleButton, forwardButton, backButton and clickCount, none of which exist here.
	/// </summary>
	public class Mouse : InputDevice
	{
		static Mouse s_current;
		public static Mouse current { get { InputSystem.EnsureInit(); return s_current; } }

		public Mouse()
		{
			position = new Vector2Control("position", this) { displayName = "Position" };
			leftButton = new ButtonControl("leftButton", this) { displayName = "Left Button" };
			rightButton = new ButtonControl("rightButton", this) { displayName = "Right Button" };
			scroll = new DeltaControl("scroll", this) { displayName = "Scroll" };
		}

		/// <summary>Screen position, in pixels.</summary>
		public Vector2Control position { get; }
		public ButtonControl leftButton { get; }
		public ButtonControl rightButton { get; }
		public DeltaControl scroll { get; }

		public override void MakeCurrent() => s_current = this;
		internal override void OnRemoved() { if (s_current == this) s_current = null; }
	}
}
