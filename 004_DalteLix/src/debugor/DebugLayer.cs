using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// USE that to add new debug screen to choose from

namespace debugor {
/// <summary>
/// A tab that owns optional modules and at most one log panel.
/// </summary>
public abstract class DebugLayer : DebugorTab {

	protected List<DebugLayerModule> mods = new List<DebugLayerModule>();
	protected DebugGuiLog logs;

    // html info parsing
    public override string GetTabDetails() {
		var detail = base.GetTabDetails();
		foreach (var mod in mods) detail += $"{mod}";
		return detail;
	}

	// modules

	protected ModuleUnlockKeys Keys => mods.OfType<ModuleUnlockKeys>().FirstOrDefault();
	/// <summary>
	/// Returns the first module of that type, or null when none was added.
	/// </summary>
	protected ModuleTapScreen Taps => mods.OfType<ModuleTapScreen>().FirstOrDefault();
    
	///////////////////////////
	// BUILDERS

	// creates debug log gui panel
	public DebugGuiLog optiInLog(float fontSize = 25f, int columnSize = -1) {
		// Created lazily once. Later calls return the same panel and ignore new fontSize and
		// columnSize values.
		if (logs == null) {
			logs = new DebugGuiLog(this, fontSize);
			if (columnSize > 0) logs.setWidth(columnSize);
		}
		return logs;
	}

	public override void updateTab() {
		base.updateTab();
		if (mods != null) {
			foreach (var mod in mods) mod.update();
		}
	}

	public override void setVisibility(bool focused) {
		base.setVisibility(focused);
		// Only reacts when gaining focus, not when hidden.
		if (focused) reactVisible();
	}
	protected virtual void reactVisible() {}

	///////////////////////////
	// DISPLAY

	protected override void drawContent() {
		if (logs != null) {
			// draw the logs that the output pass returns
			solveOutput(logs).drawGui();
		}
	}

	// pipe outuput object to use
	protected virtual DebugGuiLog solveOutput(DebugGuiLog gui) => logs;
}
}
