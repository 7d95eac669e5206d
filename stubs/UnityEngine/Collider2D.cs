// Stand-in for the Unity engine's Collider2D: the base of the 2D colliders, with the offset of its
// shape from the object's position.
namespace UnityEngine
{
	public class Collider2D : UnityEngine.Behaviour
	{
		[SerializeField] Vector2 m_Offset = Vector2.zero;

		public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }
	}
}
