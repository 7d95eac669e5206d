// Stand-in for the Unity engine's Behaviour: a component that can be enabled and disabled. For scripts
// (MonoBehaviour) turning it on or off on an active object runs OnEnable/OnDisable.
namespace UnityEngine
{
	public class Behaviour : UnityEngine.Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			get => m_enabled;
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				if (this is MonoBehaviour mb) Engine.EnabledChanged(mb);
			}
		}

		public bool isActiveAndEnabled => m_enabled && m_gameObject != null && m_gameObject.isLive;
	}
}
