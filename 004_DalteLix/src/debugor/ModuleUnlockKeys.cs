using UnityEngine.InputSystem;

namespace debugor {

// USAGE : keys that focus the layer
//		mods.Add(new ModuleUnlockKeys(this, new ModuleUnlockKeys.Keys { defaultKey = Key.F1, digit = Key.Digit1 }));
public class ModuleUnlockKeys : DebugLayerModule
{
	/// <summary>
	/// Each key pressed alone focuses the layer; None is no key.
	/// </summary>
	public struct Keys {
		public Key defaultKey;
		public Key digit;
		public Key numpad;
	}

	Keys keys;

	public ModuleUnlockKeys(DebugLayer layer, Keys keys) : base(layer) {
		this.keys = keys;
	}

	protected override void updateModule() {
		base.updateModule();
		if (pressed(keys.defaultKey) || pressed(keys.digit) || pressed(keys.numpad)) {
			layer.queryVisibility(true);
		}
	}

	static bool pressed(Key key) {
		return key != Key.None && Keyboard.current != null && Keyboard.current[key].wasPressedThisFrame;
	}
}

}
