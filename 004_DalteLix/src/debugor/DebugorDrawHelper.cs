using System.Collections.Generic;
using UnityEngine;

namespace debugor {
// reference resolution - factor to adapt debugor ui
public static class DebugorDrawHelper {

	/// <summary>
	/// Layout is in virtual px at 1920x1080 and converted by px(). Scale uses the smaller axis
	/// ratio: 1280x720 -&gt; 0.667, 2560x1080 -&gt; 1 (virtual 2560x1080). The 0.01 floor keeps
	/// Scale above zero.
	/// </summary>
	public const float
		debugorDrawLineHeight = 20f, // default label height
		btnW	= 265f, btnH	= 40f,  // reference px button size,
		gapY	= 5f,                   // reference px vertical button gap
		fontSize	= 14f,              // reference px font size
		refWidth	= 1920f,
		refHeight	= 1080f;
	// static cache : input style -> scaled clone
	private static Dictionary<GUIStyle, GUIStyle> _scaledStyles = new Dictionary<GUIStyle, GUIStyle>();


	// guiScale : screen px -> virtual px
	public static float Scale =>
		Mathf.Max(.01f,Mathf.Min(
			Screen.width  / refWidth,
			Screen.height / refHeight
		));

	//  screen size  px
	public static Vector2 VirtualScreen => new Vector2(Screen.width, Screen.height) / Scale;

	// virtual px value -> physic px
	public static float px(float v) => v * Scale;
	// virtual rect -> physic px
	public static Rect px(Rect r) { float s = Scale; return new Rect(r.x*s, r.y*s, r.width*s, r.height*s); }

//  return a GUI.skin.x style configured for font size (REF_FONT_SIZE * factor) and diplay scale
// !!! use to a frame context ONLY (style uses changed every frame)
// ex : guiStyle.fontSize = (int)(DebugorDrawHelper.fontSize * 1f); // 1f = default fontsize, using ratio value
// font size in virtual px -> physic px for GUIStyle use
public static int fontPx(float size) => Mathf.Max(1, Mathf.RoundToInt(size * Scale));

	//  source style font clone with font given size
	private static GUIStyle sized(GUIStyle source, float size) {
		// retrieve clone
		if (!_scaledStyles.TryGetValue(source, out var gs)) {
			// create clone
			gs = new GUIStyle(source);
			// One clone per source style, shared by every caller. Its font size is overwritten on
			// each call, so a returned style holds only until the next sized() call on that
			// source.
			_scaledStyles.Add(source, gs);
		}

		// ensure font size
		gs.fontSize = fontPx(size);
		return gs;
	}

	//  scaled source style (not clone)
	public static GUIStyle scaled(GUIStyle source, float factor = 1f) => sized(source, fontSize * factor); // factor base font

	// ratio auto scaled label style
	public static GUIStyle getLabelStyle(float factor = 1f) => scaled(GUI.skin.label, factor);
	/// <summary>
	/// A label is never shorter than 20 * factor.
	/// </summary>
	public static float lineHeight(float h, float factor) => Mathf.Max(h, debugorDrawLineHeight * factor);
	/// <summary>
	/// The button font is 40% of its height: 40 -&gt; 16 virtual px.
	/// </summary>
	public static GUIStyle getButtonStyle(float height) => sized(GUI.skin.button, height * .4f);

	public static float drawLabel(string label, float x, float y, float w)                            => drawLabel(label, x, y, w, debugorDrawLineHeight, 1f);
	/// <summary>
	/// Returns the y just below the label, for stacking the next widget.
	/// </summary>
	public static float drawLabel(string label, float x, float y, float w, float h, float factor = 1f)
	{
		h = lineHeight(h, factor);
		GUI.Label(px(new Rect(x, y, w, h)), label, getLabelStyle(factor));
		return y + h;
	}
}

}
