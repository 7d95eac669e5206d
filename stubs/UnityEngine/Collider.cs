// Stand-in for the Unity engine's Collider (3D): can be enabled or disabled; its bounds are the world box
// around the mesh of the object's MeshFilter (a point at the object's position when it has none).
namespace UnityEngine
{
	public class Collider : UnityEngine.Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		public Bounds bounds
		{
			get
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				Mesh mesh = filter != null ? filter.sharedMesh : null;
				if (mesh == null)
					return new Bounds(transform.TransformPoint(Vector3.zero), Vector3.zero);
				Bounds local = mesh.bounds;
				Vector3 lo = local.min;
				Vector3 hi = local.max;
				Bounds world = new Bounds(transform.TransformPoint(lo), Vector3.zero);
				for (int i = 1; i < 8; i++)
				{
					Vector3 corner = new Vector3((i & 1) != 0 ? hi.x : lo.x, (i & 2) != 0 ? hi.y : lo.y, (i & 4) != 0 ? hi.z : lo.z);
					world.Encapsulate(transform.TransformPoint(corner));
				}
				return world;
			}
		}
	}
}
