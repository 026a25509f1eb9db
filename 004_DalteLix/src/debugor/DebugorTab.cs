using UnityEngine;

namespace debugor {
// base for each tab
public abstract class DebugorTab : MonoBehaviour
{
	// setup : push down the leftest TAB
	private float viewOffsetLeft = 20f;
	// set height on top   if need to override existing title
	private float viewOffsetTop = 20f;
	// define title height
	private float titleHeight = 30f;

	// visibility state
	private bool visible;
	/// <summary>
	/// Set only through setVisibility, which DebugorView uses to keep at most one tab visible.
	/// </summary>
	public bool IsVisible => visible;

	// widget close button
	private Rect r_close;
	
	// widget iterator
	protected Vector2 guiPosition;

    // desc displayed on tab view class
	protected abstract string GetTabDescription();
	// to override : display gui content
    protected abstract void drawContent();

    // html info parsing
    public virtual string GetTabDetails() => $"<{GetType()}> {GetTabDescription()}";

	// actual unique tab identifier
	public virtual string getTabName() => GetType().ToString();

	/// <summary>
	/// Awake and Start are private. Subclasses override create and setup instead.
	/// </summary>
	private void Awake() => create();
	protected virtual void create() {
		// 60x20 virtual px. x is recomputed on every draw to follow the screen width.
		r_close = new Rect(0,10f,60,20);
	}

	private void Start() => setup();
	protected virtual void setup() {}

	/// <summary>
	/// Goes through the view so other tabs are hidden. Does nothing when no view instance exists.
	/// </summary>
	public void queryVisibility(bool visible) {
		if (visible) DebugorView.instance?.focusTab(this);
		else DebugorView.instance?.unfocusTab(this);
	}
	public virtual void setVisibility(bool focused) => visible = focused;

	public virtual void updateTab() {}

    /// <summary>
    /// Each tab slot shifts x by 20: index 3 starts at 60.
    /// </summary>
    public void drawGui(int index) {
		guiPosition.y = viewOffsetTop;
        guiPosition.x = index * viewOffsetLeft;
        // Right edge minus a 10 px margin: on a 1920 virtual screen, x = 1850.
        r_close.x = DebugorDrawHelper.VirtualScreen.x - r_close.width -10f;
        if (GUI.Button(DebugorDrawHelper.px(r_close), "close", DebugorDrawHelper.scaled(GUI.skin.button)))
        {
            queryVisibility(false);
            // Returning here skips the content on the frame the tab closes.
            return;
        }
        drawLabel($"tab:{getTabName()}", DebugorDrawHelper.VirtualScreen.x, titleHeight);

        drawSpace();

        drawContent();
    }
	public float BtnSizeW => DebugorDrawHelper.btnW;
	public float BtnSizeH => DebugorDrawHelper.btnH;
	float gapY => DebugorDrawHelper.gapY;

	// builder : opens a right-aligned, scrollable, N-column container (call .end() when done)
	protected DebugorContainer createColumnRight(int index, int span = 1, float y = 0) {
		// index counts button widths from the right edge: index 0 with span 2 is 530 wide, flush
		// right. The container is returned unopened; begin() pushes it and end() or its Scope pops
		// it.
		return new DebugorContainer(index * BtnSizeW, y, span * BtnSizeW, 0f, DebugorAnchor.TopRight) {
			columns = span, scrollable = true
		};
	}

	protected void drawLabel(string label, float w = 300f, float h = DebugorDrawHelper.debugorDrawLineHeight, float factor = 1f) {
		var current = DebugorContainer.Current;
		// Inside an open container, the container does the layout and w is ignored.
		if (current != null) { current.label(label, h, factor); } // container cascade
		else { guiPosition.y = DebugorDrawHelper.drawLabel(label, guiPosition.x, guiPosition.y, w, h, factor); }
	}

	protected bool drawButton(string label, bool offsetGuiHead = true) {
		var current = DebugorContainer.Current;
		if (current != null) return current.button(label, offsetGuiHead);
		float h = BtnSizeH;
		bool click = GUI.Button( // btn auto factored size
			DebugorDrawHelper.px(new Rect(guiPosition.x, guiPosition.y, BtnSizeW, h)),
			label, DebugorDrawHelper.getButtonStyle(h) // factored from reference height
		);

		// With offsetGuiHead false, the next button is drawn in the same spot.
		if (offsetGuiHead) guiPosition.y += h + gapY; // update for next position
		return click;
	}

	// add vertical gap after drawn button
	protected void drawSpace() {
		var current = DebugorContainer.Current;
		if (current != null) { current.space(gapY); return; }
		guiPosition.y += gapY;
	}
}
}
