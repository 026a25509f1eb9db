// Stand-in of Unity's Input System package (InputAction), written for this project: an enabled
// action reads its bound controls at each input update and raises started / performed / canceled
// as Unity's default interactions do (Button: on press and release at the press point; Value: on
// actuation, change and return to rest; PassThrough: on every change).
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
	public enum InputActionType { Value, Button, PassThrough }
	public enum InputActionPhase { Disabled, Waiting, Started, Performed, Canceled }

	public sealed class InputAction
	{
		internal readonly List<InputBinding> m_Bindings = new List<InputBinding>();
		object value;
		float magnitude;
		int pressedIn = -1, releasedIn = -1, performedIn = -1;

		/// <summary>
		/// The interactions, processors and expectedControlType arguments are accepted and dropped,
		/// so every action keeps its type's default behaviour; Unity applies the named
		/// interactions, such as hold or tap, and processors, such as invert or normalize.
		/// </summary>
		public InputAction(string name = null, InputActionType type = default, string binding = null, string interactions = null, string processors = null, string expectedControlType = null)
		{
			this.name = name;
			this.type = type;
			if (binding != null) m_Bindings.Add(new InputBinding { path = binding });
		}

		public string name { get; }
		public InputActionType type { get; }
		public InputActionMap actionMap { get; internal set; }
		public IReadOnlyList<InputBinding> bindings => m_Bindings;
		public bool enabled { get; private set; }
		public InputActionPhase phase { get; private set; } = InputActionPhase.Disabled;
		public InputControl activeControl { get; private set; }

		public event Action<CallbackContext> started;
		public event Action<CallbackContext> performed;
		public event Action<CallbackContext> canceled;

		public void Enable()
		{
			if (enabled) return;
			enabled = true;
			phase = InputActionPhase.Waiting;
			// A button already held when the action is enabled is not a press; a value is checked
			// at the next update.
			if (type == InputActionType.Value) { value = null; magnitude = 0f; activeControl = null; }
			else (value, magnitude, activeControl) = Evaluate();
			InputSystem.enabledActions.Add(this);
		}

		public void Disable()
		{
			if (!enabled) return;
			enabled = false;
			InputSystem.enabledActions.Remove(this);
			var wasActive = phase == InputActionPhase.Started || phase == InputActionPhase.Performed;
			value = null; magnitude = 0f;
			if (wasActive) Raise(canceled, InputActionPhase.Canceled);
			activeControl = null;
			phase = InputActionPhase.Disabled;
		}

		public TValue ReadValue<TValue>() where TValue : struct
		{
			if (value == null) return default;
			if (value is TValue v) return v;
			throw new InvalidOperationException($"Cannot read value of type '{typeof(TValue).Name}' from control '{activeControl?.path}' bound to action '{this}' (value is a '{value.GetType().Name}')");
		}
		public object ReadValueAsObject() => value;

		/// <summary>
		/// Press and release share one threshold here; Unity releases only when the value falls
		/// below the press point times InputSettings.buttonReleaseThreshold, 0.75 by default.
		/// </summary>
		public bool IsPressed() => magnitude >= ButtonControl.defaultPressPoint;
		public bool WasPressedThisFrame() => pressedIn == InputSystem.updateCount;
		public bool WasReleasedThisFrame() => releasedIn == InputSystem.updateCount;
		public bool WasPerformedThisFrame() => performedIn == InputSystem.updateCount;
		public bool triggered => WasPerformedThisFrame();

		internal void OnUpdate()
		{
			var wasPressed = IsPressed();
			var wasActuated = magnitude > 0f;
			var old = value;
			var last = activeControl;
			(value, magnitude, activeControl) = Evaluate();
			// At rest, the control that was last actuated stays the active one (the one released).
			if (magnitude <= 0f && last != null) activeControl = last;
			var pressed = IsPressed();
			var actuated = magnitude > 0f;
			if (pressed && !wasPressed) pressedIn = InputSystem.updateCount;
			if (!pressed && wasPressed) releasedIn = InputSystem.updateCount;

			switch (type) {
				case InputActionType.Button:
					if (pressed && !wasPressed) { Raise(started, InputActionPhase.Started); Raise(performed, InputActionPhase.Performed); }
					else if (!pressed && wasPressed) { Raise(canceled, InputActionPhase.Canceled); phase = InputActionPhase.Waiting; }
					break;
				case InputActionType.Value:
					if (actuated && !wasActuated) { Raise(started, InputActionPhase.Started); Raise(performed, InputActionPhase.Performed); }
					else if (actuated && !Equals(old, value)) Raise(performed, InputActionPhase.Performed);
					else if (!actuated && wasActuated) { Raise(canceled, InputActionPhase.Canceled); phase = InputActionPhase.Waiting; }
					break;
				case InputActionType.PassThrough:
					if (!Equals(old, value)) Raise(performed, InputActionPhase.Performed);
					break;
			}
		}

		void Raise(Action<CallbackContext> callbacks, InputActionPhase p)
		{
			phase = p;
			if (p == InputActionPhase.Performed) performedIn = InputSystem.updateCount;
			if (callbacks == null) return;
			var ctx = new CallbackContext(this, activeControl, p);
			foreach (Action<CallbackContext> c in callbacks.GetInvocationList()) {
				try { c(ctx); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}

		/// <summary>The value of the most actuated binding, its magnitude and its control.</summary>
		(object, float, InputControl) Evaluate()
		{
			object best = null;
			float bestMag = 0f;
			InputControl bestControl = null;
			for (int i = 0; i < m_Bindings.Count; i++) {
				var b = m_Bindings[i];
				if (b.isPartOfComposite) continue;
				if (b.isComposite) {
					var (v, control) = EvaluateComposite(i);
					if (control != null && (bestControl == null || v.magnitude > bestMag)) { best = v; bestMag = v.magnitude; bestControl = control; }
					continue;
				}
				foreach (var c in ControlPath.Resolve(b.effectivePath)) {
					var m = c.EvaluateMagnitude();
					if (bestControl == null || m > bestMag) { best = c.ReadValueAsObject(); bestMag = m; bestControl = c; }
				}
			}
			return (best, bestMag, bestControl);
		}

		/// <summary>A "2DVector" (or "Dpad") composite: its Up/Down/Left/Right parts make a direction of length one.</summary>
		(Vector2, InputControl) EvaluateComposite(int index)
		{
			float up = 0, down = 0, left = 0, right = 0, most = 0;
			InputControl control = null;
			for (int i = index + 1; i < m_Bindings.Count && m_Bindings[i].isPartOfComposite; i++) {
				float part = 0;
				foreach (var c in ControlPath.Resolve(m_Bindings[i].effectivePath)) {
					var m = c.EvaluateMagnitude();
					part = Math.Max(part, m);
					if (control == null || m > most) { control = c; most = m; }
				}
				switch (m_Bindings[i].name?.ToLowerInvariant()) {
					case "up": up = part; break;
					case "down": down = part; break;
					case "left": left = part; break;
					case "right": right = part; break;
				}
			}
			return (new Vector2(right - left, up - down).normalized, control);
		}

		public override string ToString() => actionMap != null ? actionMap.name + "/" + name : name;

		/// <summary>
		/// Carries only action, control and phase, while Unity's context also has time, startTime,
		/// duration and interaction.
		/// </summary>
		public struct CallbackContext
		{
			internal CallbackContext(InputAction action, InputControl control, InputActionPhase phase)
			{
				this.action = action;
				this.control = control;
				this.phase = phase;
			}

			public InputAction action { get; }
			public InputControl control { get; }
			public InputActionPhase phase { get; }
			public bool started => phase == InputActionPhase.Started;
			public bool performed => phase == InputActionPhase.Performed;
			public bool canceled => phase == InputActionPhase.Canceled;

			public TValue ReadValue<TValue>() where TValue : struct => action.ReadValue<TValue>();
			public object ReadValueAsObject() => action.ReadValueAsObject();
			public bool ReadValueAsButton() => action.IsPressed();
		}
	}
}
