// Stand-in of Unity's UI package (RawImage), written for this project: a graphic that shows a
// texture; it keeps the texture that the game sets.
namespace UnityEngine.UI
{
	public class RawImage : MaskableGraphic
	{
		[SerializeField] Texture m_Texture;
		public Texture texture { get => m_Texture; set => m_Texture = value; }
	}
}
