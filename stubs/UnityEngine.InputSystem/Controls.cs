// Stand-in of Unity's Input System package (UnityEngine.InputSystem.Controls), written for this
// project. Besides Unity's members, the host presses the controls: ButtonControl.Press()/Release()
// and Vector2Control.Move(v) queue a value that lands at the next input update (next frame).
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem.Controls
{
	public class AxisControl : InputControl<float>
	{
		internal float value;
		public AxisControl(string name, InputControl parent) : base(name, parent) { }
		public override float ReadValue() => value;
		internal override float EvaluateMagnitude() => Math.Abs(value);
	}

	public class ButtonControl : AxisControl
	{
		/// <summary>Value from which the button counts as pressed.</summary>
		public const float defaultPressPoint = 0.5f;
		readonly List<float> queued = new List<float>();
		int pressedIn = -1, releasedIn = -1;

		public ButtonControl(string name, InputControl parent) : base(name, parent) { }

		public bool isPressed => value >= defaultPressPoint;
		public bool wasPressedThisFrame => pressedIn == InputSystem.updateCount;
		public bool wasReleasedThisFrame => releasedIn == InputSystem.updateCount;

		/// <summary>Host: presses the button (an analog trigger takes the amount) at the next input update.</summary>
		public void Press(float amount = 1f) => queued.Add(amount);
		/// <summary>Host: releases the button at the next input update.</summary>
		public void Release() => queued.Add(0f);

		internal override bool ApplyQueued()
		{
			if (queued.Count == 0) return false;
			// Each queued value is taken in turn, so a press and release between two frames is
			// seen as both pressed and released in the same frame.
			foreach (var v in queued) Set(v);
			queued.Clear();
			return true;
		}

		internal void Set(float v)
		{
			bool was = isPressed;
			value = v;
			if (!was && isPressed) pressedIn = InputSystem.updateCount;
			else if (was && !isPressed) releasedIn = InputSystem.updateCount;
		}
	}

	public class KeyControl : ButtonControl
	{
		public KeyControl(string name, InputControl parent, Key keyCode) : base(name, parent) { this.keyCode = keyCode; }
		public Key keyCode { get; }
	}

	/// <summary>Pressed while any key of its keyboard is.</summary>
	public class AnyKeyControl : ButtonControl
	{
		public AnyKeyControl(string name, InputControl parent) : base(name, parent) { }
	}

	public class Vector2Control : InputControl<Vector2>
	{
		internal Vector2 value;
		protected readonly List<Vector2> queued = new List<Vector2>();

		public Vector2Control(string name, InputControl parent) : base(name, parent) { }

		public override Vector2 ReadValue() => value;
		internal override float EvaluateMagnitude() => ReadValue().magnitude;

		/// <summary>Host: sets the value (a stick's deflection, a pointer's position) at the next input update.</summary>
		public void Move(Vector2 v) => queued.Add(v);

		internal override bool ApplyQueued()
		{
			if (queued.Count == 0) return false;
			value = queued[queued.Count - 1];
			queued.Clear();
			return true;
		}
	}

	public class StickControl : Vector2Control
	{
		public StickControl(string name, InputControl parent) : base(name, parent) { }
	}

	/// <summary>A per-frame motion (scroll): what was moved since the last update, zero after.</summary>
	public class DeltaControl : Vector2Control
	{
		public DeltaControl(string name, InputControl parent) : base(name, parent) { }

		internal override bool ApplyQueued()
		{
			var had = queued.Count > 0 || value != Vector2.zero;
			value = Vector2.zero;
			foreach (var v in queued) value += v;
			queued.Clear();
			return had;
		}
	}

	/// <summary>Four direction buttons; its value is the direction they make. The host presses the buttons.</summary>
	public class DpadControl : Vector2Control
	{
		public DpadControl(string name, InputControl parent) : base(name, parent)
		{
			up = new ButtonControl("up", this);
			down = new ButtonControl("down", this);
			left = new ButtonControl("left", this);
			right = new ButtonControl("right", this);
		}

		public ButtonControl up { get; }
		public ButtonControl down { get; }
		public ButtonControl left { get; }
		public ButtonControl right { get; }

		public override Vector2 ReadValue() => new Vector2(right.value - left.value, up.value - down.value);
	}
}
