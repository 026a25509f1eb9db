// Stand-in of the TextMesh Pro package (TMPro), written for this project: text components keep the
// text, colour, alpha and font size that the game sets and reads back; nothing is laid out or drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public abstract class TMP_Text : MaskableGraphic
	{
		[SerializeField] protected string m_text = "";
		[SerializeField] protected float m_fontSize = 36f;

		public virtual string text { get => m_text; set => m_text = value; }
		public void SetText(string sourceText) => text = sourceText;

		public float fontSize { get => m_fontSize; set => m_fontSize = value; }
		public float alpha {
			get => color.a;
			set { var c = color; c.a = value; color = c; }
		}
	}

	/// <summary>Text of a UI canvas.</summary>
	public class TextMeshProUGUI : TMP_Text { }

	/// <summary>Text placed in the world (a mesh renderer in Unity).</summary>
	public class TextMeshPro : TMP_Text { }
}
