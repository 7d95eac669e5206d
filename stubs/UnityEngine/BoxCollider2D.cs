// Stand-in for the Unity engine's BoxCollider2D: a box of `size` (default 1 x 1) centered at `offset`
// in the object's local space (the engine stand-in's mouse picking tests the pointer against it).
namespace UnityEngine
{
	public sealed class BoxCollider2D : UnityEngine.Collider2D
	{
		[SerializeField] Vector2 m_Size = Vector2.one;

		public Vector2 size { get { return m_Size; } set { m_Size = value; } }
	}
}
