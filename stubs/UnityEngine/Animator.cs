// Stand-in for the Unity engine's Animator: no clips are played; Play and CrossFade set the current
// state name (readable as `currentState`), and speed is kept.
namespace UnityEngine
{
	public class Animator : UnityEngine.Behaviour
	{
		[SerializeField] float m_Speed = 1f;
		[SerializeField] string m_CurrentState = "";

		public float speed { get { return m_Speed; } set { m_Speed = value; } }

		// the name of the state last set by Play or CrossFade ("" before any)
		public string currentState { get { return m_CurrentState; } }

		public void Play(string stateName)
		{
			m_CurrentState = stateName;
		}

		public void Play(string stateName, int layer, float normalizedTime)
		{
			m_CurrentState = stateName;
		}

		public void CrossFade(string stateName, float transitionDuration)
		{
			m_CurrentState = stateName;
		}
	}
}
