// Stand-in of Unity's Input System package (InputControl), written for this project: a control is
// a named node of a device (a key, a button, a stick); values that a run or a test gives it are
// queued and land at the next input update, once per frame.
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
	public abstract class InputControl
	{
		internal readonly List<InputControl> children = new List<InputControl>();

		protected InputControl(string name, InputControl parent)
		{
			this.name = name;
			this.parent = parent;
			displayName = name;
			parent?.children.Add(this);
		}

		public string name { get; internal set; }
		/// <summary>The label shown to a player. Settable by the host (a keyboard layout labels its keys).</summary>
		public string displayName { get; set; }
		public InputControl parent { get; }
		public InputDevice device => this as InputDevice ?? parent?.device;
		public string path => parent == null ? "/" + name : parent.path + "/" + name;

		internal abstract object ReadValueAsObject();
		internal abstract float EvaluateMagnitude();
		/// <summary>Takes what was queued since the last update; true when something was.</summary>
		internal virtual bool ApplyQueued() => false;

		/// <summary>This control and every control under it, depth first.</summary>
		internal IEnumerable<InputControl> Tree()
		{
			yield return this;
			foreach (var c in children)
				foreach (var d in c.Tree()) yield return d;
		}

		public override string ToString() => GetType().Name + ":" + path;
	}

	public abstract class InputControl<TValue> : InputControl where TValue : struct
	{
		protected InputControl(string name, InputControl parent) : base(name, parent) { }
		public abstract TValue ReadValue();
		internal override object ReadValueAsObject() => ReadValue();
	}
}
