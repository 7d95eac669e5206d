// Stand-in for the Unity engine's UI Button: raises onClick when pressed. Press() is what a tap on the
// button does: it raises onClick when the button is active, enabled and interactable.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Button : UnityEngine.UI.Selectable
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

		public void Press()
		{
			if (!IsActive() || !IsInteractable())
				return;
			m_OnClick.Invoke();
		}
	}
}
