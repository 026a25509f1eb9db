// Stand-in of Unity's UI package (Selectable, Button), written for this project: a button keeps its
// onClick listeners and calls them when the host clicks it (EngineLoop.Click), if it is active and
// interactable, as a pointer click or a submit would.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		[SerializeField] bool m_Interactable = true;
		public bool interactable { get => m_Interactable; set => m_Interactable = value; }

		/// <summary>Interactable itself and under no CanvasGroup that forbids it.</summary>
		public virtual bool IsInteractable()
		{
			if (!m_Interactable) return false;
			for (var t = transform; t != null; t = t.parent) {
				var g = t.GetComponent<CanvasGroup>();
				if (g != null && g.enabled) {
					if (!g.interactable) return false;
					if (g.ignoreParentGroups) break;
				}
			}
			return true;
		}
	}

	public class Button : Selectable
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

		internal void Press()
		{
			if (IsActive() && IsInteractable()) m_OnClick.Invoke();
		}
	}
}
