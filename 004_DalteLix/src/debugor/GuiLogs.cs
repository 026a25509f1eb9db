using System.Collections.Generic;
using UnityEngine;
namespace debugor {
/// <summary>
/// Line buffer drawn as one label inside a scroll view.
/// </summary>
public class GuiLogs {
	private string _name;
	public Vector2 scroll;
	private bool _inverted;
	private string new_line => System.Environment.NewLine;
	public int count => lines.Count;

	// buffer : max size allowed (-1 is unlimited)
	int maxSize = -1;
	// buffer : lines
	List<string> lines = new List<string>();

	private float lineH = 20f;

	public GuiLogs(string name) {
		_name = name;
	}

	public void forceScrollBottom() {
		// -20% relative to buffer space
		var mustScroll = lines.Count > (maxSize - (maxSize * .2f));
		// The scroll view clamps this to the bottom of the content.
		if (mustScroll) scroll.y = 9999999f; // force scroll array bottom
	}
	public void invertBuffer() { _inverted = !_inverted; }
	public void setMaxLogs(int max) { maxSize = max; }

	public void clear() { lines.Clear(); }

	public void append(string output) {
		lines.Add(output);
		checkBufferSize();
	}

	////////////////////////////////
	// ADD LOG BUFFER

	public void appendNewLine() { append(string.Empty); }

	////////////////////////////////
	// FLUSH LOG BUFFERS

	void checkBufferSize() {
		// check for log count overflow - instead clean
		if (maxSize > -1) {
			// Drops the oldest lines first. Running after each append usually removes one line;
			// safe caps the loop at maxSize + 100 removals.
			for (int safe = maxSize+100; lines.Count > maxSize && safe > 0; safe--)
				lines.RemoveAt(0);
		}
	}

	// collate buffer to string
	public string getOutput() {
		var buffer = copyBuffer();

		string output = string.Empty;
		// Every line is prefixed with a newline, so the output starts with an empty line.
		foreach (var line in buffer) output += new_line + line;
		return output;
	}

	// gather buffer to be displayed
	private List<string> copyBuffer() {
		// extract line subset
		var result = new List<string>();
		if (_inverted) {

			// limit mobile usage : 1 win x set page, up turned (last at top)
			var max_count = 20;
			// Inverted shows only the newest 20 lines, newest on top. Older lines stay in the
			// buffer.
			for (int next = Mathf.Max(0, lines.Count-max_count), i = lines.Count-1; i >= next; i--)
				result.Add( lines[i] );

		} else {
			foreach (var line in lines) result.Add(line);
		}
		return result;
	}

	public void drawGui(Vector2 origin, float width, float contextHeight) {
        var style = DebugorDrawHelper.getLabelStyle();
        GUI.Label(
			DebugorDrawHelper.px(new Rect(origin.x, origin.y, width, lineH)), 
			$"{_name} x{lines.Count}", style
		);

		// content
		var region = new Rect();
		region.position = origin;
		// fix title line height
		region.y += lineH;
		// max size allowed
		region.size = new Vector2( width, contextHeight * .9f ); // #define SCREEN_FRAME 0.9f
		// scrollview buffer size controlled by content codesize : height incrasesd by textsize
		var qContent = region;
		qContent.width = region.width * .9f; // #define SCROLLER_WIDTH 0.9f
		// The content height is at least five times the visible height, and grows with the
		// lines (one line height each, plus the empty first line) so the newest stays reachable.
		qContent.height = Mathf.Max(region.height * 5f, (lines.Count + 1) * lineH);

		// scroll prevent auto display corrections
		scroll = GUI.BeginScrollView(DebugorDrawHelper.px(region), scroll, DebugorDrawHelper.px(qContent), false, true);
		GUI.Label(
			DebugorDrawHelper.px(new Rect(region.x, region.y, qContent.width, qContent.height)), 
			getOutput(), style
		);
		GUI.EndScrollView();
	}

}
}
