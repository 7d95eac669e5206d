// Stand-in for the Unity engine's Mesh: keeps vertices, triangles and uvs (arrays are copied in and out,
// as the engine does) and computes bounds from the vertices (in RecalculateBounds, and when triangles are
// set, as the engine does); draws nothing.
using System;

namespace UnityEngine
{
	public sealed class Mesh : UnityEngine.Object
	{
		[SerializeField] Vector3[] m_Vertices = new Vector3[0];
		[SerializeField] int[] m_Triangles = new int[0];
		[SerializeField] Vector2[] m_Uv = new Vector2[0];
		[SerializeField] Bounds m_Bounds;

		public Mesh()
		{
		}

		// the copy a MeshFilter makes when `mesh` is first read
		internal Mesh(Mesh source)
		{
			name = source.name + " Instance";
			m_Vertices = (Vector3[])source.m_Vertices.Clone();
			m_Triangles = (int[])source.m_Triangles.Clone();
			m_Uv = (Vector2[])source.m_Uv.Clone();
			m_Bounds = source.m_Bounds;
		}

		public Vector3[] vertices
		{
			get { return (Vector3[])m_Vertices.Clone(); }
			set
			{
				m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone();
			}
		}

		public int[] triangles
		{
			get { return (int[])m_Triangles.Clone(); }
			set
			{
				int[] t = value == null ? new int[0] : value;
				foreach (int index in t)
				{
					if (index < 0 || index >= m_Vertices.Length)
					{
						Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices. IndexCount: " + t.Length + ", VertexCount: " + m_Vertices.Length);
						return;
					}
				}
				m_Triangles = (int[])t.Clone();
				RecalculateBounds();
			}
		}

		public Vector2[] uv
		{
			get { return (Vector2[])m_Uv.Clone(); }
			set { m_Uv = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
		}


		public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }

		public void Clear()
		{
			m_Vertices = new Vector3[0];
			m_Triangles = new int[0];
			m_Uv = new Vector2[0];
			m_Bounds = new Bounds();
		}

		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0)
			{
				m_Bounds = new Bounds();
				return;
			}
			Vector3 min = m_Vertices[0];
			Vector3 max = m_Vertices[0];
			for (int i = 1; i < m_Vertices.Length; i++)
			{
				min = Vector3.Min(min, m_Vertices[i]);
				max = Vector3.Max(max, m_Vertices[i]);
			}
			Bounds b = new Bounds();
			b.SetMinMax(min, max);
			m_Bounds = b;
		}


		public void Optimize()
		{
		}
	}
}
