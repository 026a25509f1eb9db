using System.Collections;
using UnityEngine;

namespace debugor {
/// <summary>
/// The single view is set in Awake; a later view replaces it.
/// </summary>
public abstract class DebugorView : MonoBehaviour
{
	// instance
	public static DebugorView instance;
	DebugorTab[] tabs;

        // display (toggled) state
	protected bool visible;

	public bool AnyVisible => getVisibleTab() != null;

	private void Awake() => instance = this;

	/// <summary>
	/// Disabled so Update and OnGUI don't run before tabs are collected.
	/// </summary>
	private IEnumerator Start() {
		// ensure to prevent drawing
		enabled = false;
		yield return lockBoot();
		boot();
	}

	/// <summary>
	/// Override to wait on something before the tabs are gathered.
	/// </summary>
	protected virtual IEnumerator lockBoot() { yield return null; }

	protected virtual void boot() {
		// Tabs are gathered once. Tabs added later are missed, and inactive children are skipped
		// by default.
		tabs = GetComponentsInChildren<DebugorTab>();
		// all good to draw
		enabled = true;
	}

	//*******************
	// USE : loop over all the TAB and search for visible one
	int getActiveTabIndex() {
		// Returns the first visible tab. focusTab keeps at most one visible.
		for (int i = 0; i < tabs.Length; i++) if (tabs[i].IsVisible) return i;
		return -1;
	}

	//*******************
	// USE : get a TAB of a specific type
protected T GetTab<T>() where T : DebugorTab
{
		foreach (var tab in tabs)
			if (tab is T match) return match;
		return default;
	}



	// return the previous TAB and hide the current one
	protected void previousTab() {
		// With no tabs, there is nothing to cycle.
		if (tabs.Length < 1) return;

		var i = getActiveTabIndex();
		// With no tab visible, both previous and next open the first tab.
		if (i < 0) i = 0;
		else { // circular previous
			if (--i < 0) i = tabs.Length -1;
		}

		focusTab(tabs[i]);
	}
	protected void nextTab() {
		if (tabs.Length < 1) return;

		var i = getActiveTabIndex();
		if (i < 0) i = 0;
		else { // circular next
			if (++i >= tabs.Length) i = 0;
		}

		focusTab(tabs[i]);
	}

	// runtime
	public DebugorTab getVisibleTab() { foreach (var t in tabs) if (t.IsVisible) return t; return null; }
	// use for button : toggle visibility of first TAB
	public void toggle() { if (visible) focusTab(); else focusTab(tabs[0]); }

	// display tab, set others as invisible
	public void focusTab(DebugorTab focusedTab = null) {
		// switch all off
		foreach (var tab in tabs) tab.setVisibility(tab == focusedTab);
		// OR visibulity
		visible = AnyVisible;
	}
	/// <summary>
	/// Hides only this tab. visible stays true while another tab is still shown.
	/// </summary>
	public void unfocusTab(DebugorTab tab) {
		// disable tab
		tab.setVisibility(false);
		// OR visibulity
		visible = AnyVisible;
	}

	private void Update() {
		if (tabs != null) {
			foreach (var tab in tabs) tab.updateTab();
		}
		update();
	}
	protected virtual void update() {}

	private void OnGUI() {
		// bail out
		if (!visible) return;
		// Null until boot runs.
		if (tabs == null) return;

		// draw tabs
		for (int i = 0; i < tabs.Length; i++)
			if (tabs[i].IsVisible) tabs[i].drawGui(i);
	}

    // html info parsing
    public string stringify() {
        string html = string.Empty;
		// Uses each tab's default ToString, not GetTabDetails.
		foreach (var tab in tabs) html += $"\n{tab}";
        return html;
    }
}

}
