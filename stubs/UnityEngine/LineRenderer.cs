// Stand-in for the Unity engine's LineRenderer: keeps its points (two by default, as the engine's
// component starts with) and widths; draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class LineRenderer : UnityEngine.Renderer
	{
		[SerializeField] List<Vector3> m_Positions = new List<Vector3> { Vector3.zero, Vector3.forward };
		[SerializeField] float m_StartWidth = 1f;
		[SerializeField] float m_EndWidth = 1f;
		[SerializeField] bool m_UseWorldSpace = true;


		public float startWidth { get { return m_StartWidth; } set { m_StartWidth = value; } }
		public float endWidth { get { return m_EndWidth; } set { m_EndWidth = value; } }
		public bool useWorldSpace { get { return m_UseWorldSpace; } set { m_UseWorldSpace = value; } }

		public void SetVertexCount(int count)
		{
			if (count < 0)
				count = 0;
			while (m_Positions.Count > count)
				m_Positions.RemoveAt(m_Positions.Count - 1);
			while (m_Positions.Count < count)
				m_Positions.Add(Vector3.zero);
		}

		public void SetPosition(int index, Vector3 position)
		{
			if (index < 0 || index >= m_Positions.Count)
			{
				Debug.LogError("LineRenderer.SetPosition index out of bounds: " + index + " (count " + m_Positions.Count + ")");
				return;
			}
			m_Positions[index] = position;
		}

		public Vector3 GetPosition(int index)
		{
			if (index < 0 || index >= m_Positions.Count)
				return Vector3.zero;
			return m_Positions[index];
		}

		public void SetWidth(float start, float end)
		{
			m_StartWidth = start;
			m_EndWidth = end;
		}
	}
}
