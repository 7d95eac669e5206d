// Stand-in for the Unity engine's ParticleSystem: keeps whether it emits and plays; draws nothing.
// playOnAwake is kept as a setting only (the stand-in runs no lifecycle on engine components).
using System;

namespace UnityEngine
{
	public sealed class ParticleSystem : UnityEngine.Component
	{
		[SerializeField] bool m_EnableEmission = true;
		[SerializeField] bool m_PlayOnAwake = true;
		[NonSerialized] bool m_Playing;
		[NonSerialized] bool m_Paused;

		public bool enableEmission { get { return m_EnableEmission; } set { m_EnableEmission = value; } }
		public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
		public bool isPlaying { get { return m_Playing && !m_Paused; } }

		public void Play()
		{
			m_Playing = true;
			m_Paused = false;
		}

		public void Pause()
		{
			if (m_Playing)
				m_Paused = true;
		}

		public void Stop()
		{
			m_Playing = false;
			m_Paused = false;
		}

		public void Clear()
		{
		}
	}
}
