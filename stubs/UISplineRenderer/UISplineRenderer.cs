// Stand-in of the UI Spline Renderer package (namespace UI_Spline_Renderer), written for this
// project: a UI graphic that draws a spline; the game only places it, nothing is drawn here.
using UnityEngine.UI;

namespace UI_Spline_Renderer
{
	public class UISplineRenderer : MaskableGraphic { }
}
