// Stand-in for the Unity engine's ParticleSystem: keeps whether it emits; draws nothing.
namespace UnityEngine
{
	public sealed class ParticleSystem : UnityEngine.Component
	{
		[SerializeField] bool m_EnableEmission = true;

		public bool enableEmission { get { return m_EnableEmission; } set { m_EnableEmission = value; } }
	}
}
