using System.Collections.Generic;
using UnityEngine;

namespace debugor {
// logs buffers displayed on screen
public class DebugGuiLog : DebugLayerModule
{
	/// <summary>
	/// Key of the default buffer that the constructor always creates.
	/// </summary>
	const string _log_statics = "statics";

	/// <summary>
	/// Creates the statics buffer if it has been removed or is missing.
	/// </summary>
	public GuiLogs Statics {
		get => fetchBuffer(_log_statics);
	}

	private GUIStyle gs;
	private bool showGui;

	// resize dimension (%)
	protected Vector2 winSize = new Vector2(0.9f,0.9f); // #define SCREEN_FRAME 0.9f
	private float fontSize = 20f; // ~ button size
	// (1920*0.9) px / 3 = 633.6 ~ full hd resolution, 3 columns horizontal alignment
	protected float columnWidth = 633.6f; // (1920*0.9) / 3
	private Rect winRect;

	private Dictionary<string, GuiLogs> logs = new Dictionary<string, GuiLogs>();

	// Statics : display for custom app statics (long strings, ids, md5..), over 3 logs per windows
	public DebugGuiLog(DebugLayer layer, float fontSize) : base(layer) {
		this.fontSize = fontSize;
		// display global statics in default log pan (for most of apps)
		addBuffer(_log_statics);

		// build default style to draw
		if (gs == null) {
			gs = new GUIStyle();
			gs.normal.textColor = Color.white;
			gs.richText = true;

			updateFontSize();
		}

		resize(0.9f, 0.9f);
	}

	public void setWidth(int size) => columnWidth = size;

	///////////////////////////////
	// BUFFER

	// triggers log display on visibility state change
	public void reactVisible() {
		// Called when the tab gains focus, so each panel opens at its newest lines.
		foreach (var log in logs) log.Value.forceScrollBottom();
	}
	public GuiLogs fetchBuffer(string nm) {
		var log = getBuffer(nm);
		if (log == null) log = addBuffer(nm);
		return log;
	}
	public GuiLogs getBuffer(string nm) {
		if (logs.ContainsKey(nm)) return logs[nm];
		return null;
	}
	/// <summary>
	/// Dictionary.Add throws on a duplicate name, so use fetchBuffer when the buffer may already
	/// exist. A maxLogCount of 0 or less leaves the buffer unlimited.
	/// </summary>
	public GuiLogs addBuffer(string nm, int maxLogCount = -1) {
		var log = new GuiLogs(nm);
		logs.Add(nm, log);
		if (maxLogCount > 0) log.setMaxLogs(maxLogCount);
		return log;
	}

	////////////////////////////////
	// RESIZE

	public void resize(float w, float h) {
		winSize.x = w;
		winSize.y = h;
	}

	////////////////////////////////
	// DISPLAY CONDITION

	public void setVisibility(bool visible) {
		showGui = visible;
	}
	public bool guiVisible() => showGui;

	private void updateFontSize() {
		int fpx = DebugorDrawHelper.fontPx(fontSize);
		if (gs != null) gs.fontSize = fpx;
	}

	////////////////////////////////
	// GUI

	public void drawGui() {
		// Virtual px: on a 1920x1080 virtual screen at 0.9, the window is 1728x972 at (10,10).
		winRect.x = 10;
		winRect.y = 10;
		var screen = DebugorDrawHelper.VirtualScreen;
		winRect.width = screen.x * winSize.x;
		winRect.height = screen.y * winSize.y;

		// Recomputed every frame because Scale follows the current screen size.
		updateFontSize();
		GUI.Box(
			DebugorDrawHelper.px(winRect),
			layer.GetType().Name,
			DebugorDrawHelper.scaled(GUI.skin.box, 1f)
		);

		// offset group name
		winRect.y += 20;

		// show and position debug logs
		foreach (var log in logs) {
			// Columns go left to right in dictionary order with no wrapping. Columns beyond the
			// window width run past its edge.
			log.Value.drawGui(winRect.position, columnWidth, winRect.size.y);
			// increment column
			winRect.x += columnWidth;
		}
	}

	////////////////////////////////
	// STRINGIFIER

	public override string stringify() {
		string str = base.stringify();
		foreach (var log in logs) {
			str += $"\n{log.Key.ToString()}";
			str += $"\n{log.Value.getOutput()}";
		}
		return str;
	}
}

}
