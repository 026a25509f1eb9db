/*
 * Lays out IMGUI controls in nested rectangles measured in virtual pixels, which
 * DebugorDrawHelper.px scales to screen pixels. begin sizes the container against the open parent
 * or the virtual screen, opens a group or scroll view and pushes itself onto a static stack.
 * Controls then take cells from a cursor that fills columns and wraps rows. end, called through
 * Scope.Dispose, pops the container and closes the area; calls must nest in reverse order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace debugor {

// parent anchor position

public enum DebugorAnchor { TopLeft, TopRight, BottomLeft, BottomRight }

// ╭──────────────╮
// │   X;      W  │
// │   ┌────────┐ │
// │ Y │ AREA   │ │ H
// │   └────────┘ │
// ╰──────────────╯
public class DebugorContainer {
    static readonly Stack<DebugorContainer> opened = new Stack<DebugorContainer>();

	public float x, y, w, h; // defined size
	public DebugorAnchor anchor;
	public int columns = 1;
	public bool scrollable; // handle overflow y stacking
	public Vector2 cursor;

	private Vector2 size;	// resolved size
	private int cell;
	private float rowHeight;
	private Vector2 scroll;
	private float contentHeight;

	public Vector2 Size => size;
	public float CellWidth => size.x / Mathf.Max(1, columns);
	public static DebugorContainer Current => opened.Count > 0 ? opened.Peek() : null;

	public DebugorContainer(float x, float y, float w, float h, DebugorAnchor anchor = DebugorAnchor.TopLeft) {
		this.x = x; this.y = y; this.w = w; this.h = h; this.anchor = anchor;
	}

	public Scope begin() {
		// cascade from top-left
		var parent = Current != null ? Current.size : DebugorDrawHelper.VirtualScreen;

        // A width or height of zero or less fills the rest of the parent. For example, in a
        // 1920-wide parent with x set to 100, a width of 0 gives 1820.
        size.x = w > 0 ? w : (parent.x - x); size.y = h > 0 ? h : (parent.y - y); var offset = new Vector2(x, y);

		// cascade relative to (right, bottom)
		if (anchor == DebugorAnchor.TopRight || anchor == DebugorAnchor.BottomRight) offset.x = parent.x - x - size.x;
		// Right and bottom anchors measure x and y from the far edge. For example, x 265 and width
		// 265 in a 1920-wide parent give a left offset of 1390.
		if (anchor == DebugorAnchor.BottomLeft || anchor == DebugorAnchor.BottomRight) offset.y = parent.y - y - size.y;

		var rect = DebugorDrawHelper.px(new Rect(offset, size));

		if (scrollable) {
            var s = GUI.skin.verticalScrollbar.fixedWidth;
            // contentHeight comes from the previous end, so room for the scrollbar is reserved
            // only after content overflowed the frame before. The bar width is in screen pixels,
            // so it is divided by Scale; 15 is used when the skin gives no fixed width.
            if (contentHeight > size.y) size.x -= (s > 0 ? s : 15f) / DebugorDrawHelper.Scale;
			var content = DebugorDrawHelper.px(new Rect(0f, 0f, size.x, Mathf.Max(contentHeight, size.y)));
			scroll = GUI.BeginScrollView(rect, scroll, content);
		} else {
			GUI.BeginGroup(rect);
		}

		cursor = Vector2.zero; cell = 0; rowHeight = 0f;
		opened.Push(this);
		return new Scope(this);
	}

	public void end() {
		if (Current != this) Debug.LogError("debugor : container closed out of order");
		opened.Pop();

		contentHeight = cursor.y + rowHeight;
		if (scrollable) GUI.EndScrollView();
		else GUI.EndGroup();
	}

	public Rect next(float height, float spacing = 0f, bool advance = true) {
		float width = CellWidth;
		var r = new Rect(cursor.x + cell * width, cursor.y, width, height);
		if (advance) {
			rowHeight = Mathf.Max(rowHeight, height + spacing);
			// Filling the last column starts a new row below the tallest cell, including its
			// spacing.
			if (++cell >= columns) newLine();
		}
		return r;
	}

	public void newLine() { cursor.y += rowHeight; rowHeight = 0f; cell = 0; }
	public void label(string text, float height = DebugorDrawHelper.debugorDrawLineHeight, float factor = 1f) {
		newLine();
		height = DebugorDrawHelper.lineHeight(height, factor);
		GUI.Label(DebugorDrawHelper.px(new Rect(cursor.x, cursor.y, size.x - cursor.x, height)), text, DebugorDrawHelper.getLabelStyle(factor));
		cursor.y += height;
	}

	public bool button(string label, bool advance = true) {
		float height = DebugorDrawHelper.btnH;
		return GUI.Button(DebugorDrawHelper.px(next(height, DebugorDrawHelper.gapY, advance)), label, DebugorDrawHelper.getButtonStyle(height));
	}

	public void space(float height = DebugorDrawHelper.gapY) { newLine(); cursor.y += height; }

	public readonly struct Scope : System.IDisposable {
		private readonly DebugorContainer container;
		public Scope(DebugorContainer container) { this.container = container; }
		public void Dispose() => container.end();
	}
}

}
