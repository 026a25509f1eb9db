// Stand-in of Unity's UI package (Text), written for this project: a legacy UI label that keeps the
// string the game writes.
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		[SerializeField] string m_Text = "";
		public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
	}
}
