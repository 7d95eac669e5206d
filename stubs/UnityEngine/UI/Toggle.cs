// Stand-in for the Unity engine's UI Toggle: an on/off control. Setting isOn to a new value raises its
// value-changed event (m_OnValueChanged) with it; Press() (a tap) flips it when the toggle is active, enabled
// and interactable.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Toggle : UnityEngine.UI.Selectable
	{
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		[SerializeField] bool m_IsOn;
		[SerializeField] ToggleEvent m_OnValueChanged = new ToggleEvent();

		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value)
					return;
				m_IsOn = value;
				m_OnValueChanged.Invoke(value);
			}
		}

		public void Press()
		{
			if (!IsActive() || !IsInteractable())
				return;
			isOn = !isOn;
		}
	}
}
