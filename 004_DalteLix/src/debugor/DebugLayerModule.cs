/*
 * Base for modules owned by a DebugLayer. update runs the overridable updateModule only while an
 * owner is set, and stringify defaults to the runtime type name.
 */
using UnityEngine;

namespace debugor {

// shared utility modules

public class DebugLayerModule {
    protected DebugLayer layer;

    public string uid { get; private set; }

	public DebugLayerModule(DebugLayer owner) {
		layer = owner;
	}

	/// <summary>
	/// Returns this so the call can be chained after construction.
	/// </summary>
	public DebugLayerModule overrideUid(string uid) {
		this.uid = uid;
		return this;
	}

    public virtual bool isDebug() => Debug.isDebugBuild;

    public void update() {
		if (layer == null) return;
		updateModule();
	}
	protected virtual void updateModule() {}


	////////////////////////////////
	// STRINGIFIER
	public override string ToString() {
		return GetType().ToString();
	}
    public virtual string stringify() => ToString();
}

}
