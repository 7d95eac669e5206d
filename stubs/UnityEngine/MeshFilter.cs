// Stand-in for the Unity engine's MeshFilter: holds the mesh of its object. Reading `mesh` gives the
// filter its own copy of the shared mesh the first time, as the engine does.
using System;

namespace UnityEngine
{
	public sealed class MeshFilter : UnityEngine.Component
	{
		[SerializeField] Mesh m_Mesh;
		[NonSerialized] Mesh ownMesh;

		public Mesh sharedMesh
		{
			get { return m_Mesh; }
			set { m_Mesh = value; }
		}

		public Mesh mesh
		{
			get
			{
				if (m_Mesh == null)
					return null;
				if (!ReferenceEquals(m_Mesh, ownMesh))
				{
					ownMesh = new Mesh(m_Mesh);
					m_Mesh = ownMesh;
				}
				return m_Mesh;
			}
			set
			{
				m_Mesh = value;
				ownMesh = value;
			}
		}
	}
}
