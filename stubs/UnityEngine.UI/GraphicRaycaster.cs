// Stand-in of Unity's UI package (GraphicRaycaster), written for this project: the component that
// lets a canvas take pointer clicks; here it only keeps whether it is enabled.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class GraphicRaycaster : UIBehaviour { }
}
