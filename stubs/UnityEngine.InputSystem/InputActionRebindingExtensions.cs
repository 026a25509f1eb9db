// Stand-in of Unity's Input System package (InputActionRebindingExtensions), written for this
// project: binding overrides, and the interactive rebind that waits for the next control pressed.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
	public static class InputActionRebindingExtensions
	{
		public static void ApplyBindingOverride(this InputAction action, int bindingIndex, string path)
		{
			var b = action.m_Bindings[bindingIndex];
			b.overridePath = path;
			action.m_Bindings[bindingIndex] = b;
		}

		public static void RemoveAllBindingOverrides(this InputAction action)
		{
			for (int i = 0; i < action.m_Bindings.Count; i++) {
				var b = action.m_Bindings[i];
				b.overridePath = null;
				action.m_Bindings[i] = b;
			}
		}

		public static RebindingOperation PerformInteractiveRebinding(this InputAction action, int bindingIndex = -1) =>
			new RebindingOperation(action, bindingIndex);

		/// <summary>
		/// Once started, waits for a button of a connected device to be pressed (among the allowed
		/// paths, not the excluded ones): it then applies that control's path as the binding's
		/// override and completes. A canceling control pressed first cancels it.
		/// </summary>
		public sealed class RebindingOperation : IDisposable
		{
			InputAction m_Action;
			int m_BindingIndex;
			readonly List<string> includes = new List<string>();
			readonly List<string> excludes = new List<string>();
			readonly List<string> cancels = new List<string>();
			float waitForAnother;
			Action<RebindingOperation> onComplete, onCancel;
			InputControl candidate;
			float candidateTime;

			internal RebindingOperation(InputAction action, int bindingIndex)
			{
				m_Action = action;
				m_BindingIndex = bindingIndex;
			}

			public InputAction action => m_Action;
			public InputControl selectedControl { get; private set; }
			public bool started { get; private set; }
			public bool completed { get; private set; }
			public bool canceled { get; private set; }

			public RebindingOperation WithControlsHavingToMatchPath(string path) { includes.Add(path); return this; }
			public RebindingOperation WithControlsExcluding(string path) { excludes.Add(path); return this; }
			public RebindingOperation WithCancelingThrough(string binding) { cancels.Add(binding); return this; }
			/// <summary>After a match, waits this long (seconds, real time) for another control before completing.</summary>
			public RebindingOperation OnMatchWaitForAnother(float seconds) { waitForAnother = seconds; return this; }
			public RebindingOperation OnComplete(Action<RebindingOperation> callback) { onComplete = callback; return this; }
			public RebindingOperation OnCancel(Action<RebindingOperation> callback) { onCancel = callback; return this; }

			public RebindingOperation Start()
			{
				if (started && !completed && !canceled) return this;
				started = true;
				completed = canceled = false;
				selectedControl = candidate = null;
				InputSystem.EnsureInit();
				InputSystem.rebinds.Add(this);
				return this;
			}

			public void Cancel()
			{
				if (!started || completed || canceled) return;
				canceled = true;
				InputSystem.rebinds.Remove(this);
				onCancel?.Invoke(this);
			}

			public void Dispose()
			{
				InputSystem.rebinds.Remove(this);
				onComplete = onCancel = null;
				m_Action = null;
			}

			internal void OnUpdate()
			{
				foreach (var device in InputSystem.devices)
					foreach (var c in device.Tree()) {
						if (!(c is ButtonControl b) || !b.wasPressedThisFrame) continue;
						if (cancels.Exists(p => ControlPath.Matches(p, c, false))) { Cancel(); return; }
						if (includes.Count > 0 && !includes.Exists(p => ControlPath.Matches(p, c, true))) continue;
						if (excludes.Exists(p => ControlPath.Matches(p, c, true))) continue;
						if (candidate == null) { candidate = c; candidateTime = Time.realtimeSinceStartup; }
					}
				if (candidate != null && Time.realtimeSinceStartup - candidateTime >= waitForAnother) Complete(candidate);
			}

			void Complete(InputControl control)
			{
				selectedControl = control;
				completed = true;
				InputSystem.rebinds.Remove(this);
				if (m_Action != null && m_BindingIndex >= 0) m_Action.ApplyBindingOverride(m_BindingIndex, ControlPath.LayoutPath(control));
				onComplete?.Invoke(this);
			}
		}
	}
}
