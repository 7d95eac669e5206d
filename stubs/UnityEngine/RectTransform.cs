// Stand-in for the Unity engine's RectTransform, in a simple model: anchoredPosition is the local position's
// x and y, the rect is sizeDelta around the pivot, offsetMin/offsetMax are derived from those two (anchors are
// kept but do not stretch anything, since nothing is laid out or drawn).
namespace UnityEngine
{
	public sealed class RectTransform : UnityEngine.Transform
	{
		internal Vector2 m_sizeDelta = EM.V2(100, 100);
		internal Vector2 m_anchorMin = EM.V2(0.5f, 0.5f);
		internal Vector2 m_anchorMax = EM.V2(0.5f, 0.5f);
		internal Vector2 m_pivot = EM.V2(0.5f, 0.5f);

		internal override void CopyTransformFrom(Transform other)
		{
			base.CopyTransformFrom(other);
			if (other is RectTransform r)
			{
				m_sizeDelta = r.m_sizeDelta;
				m_anchorMin = r.m_anchorMin;
				m_anchorMax = r.m_anchorMax;
				m_pivot = r.m_pivot;
			}
		}

		public Vector2 anchoredPosition
		{
			get => EM.V2(m_localPosition.x, m_localPosition.y);
			set => m_localPosition = EM.V3(value.x, value.y, m_localPosition.z);
		}
		public Vector2 sizeDelta { get => m_sizeDelta; set => m_sizeDelta = value; }
		public Vector2 anchorMin { get => m_anchorMin; set => m_anchorMin = value; }
		public Vector2 anchorMax { get => m_anchorMax; set => m_anchorMax = value; }
		public Vector2 pivot { get => m_pivot; set => m_pivot = value; }

		public Vector2 offsetMin
		{
			get
			{
				Vector2 a = anchoredPosition;
				return EM.V2(a.x - m_sizeDelta.x * m_pivot.x, a.y - m_sizeDelta.y * m_pivot.y);
			}
			set
			{
				Vector2 cur = offsetMin;
				float dx = value.x - cur.x, dy = value.y - cur.y;
				m_sizeDelta = EM.V2(m_sizeDelta.x - dx, m_sizeDelta.y - dy);
				Vector2 a = anchoredPosition;
				anchoredPosition = EM.V2(a.x + dx * (1 - m_pivot.x), a.y + dy * (1 - m_pivot.y));
			}
		}
		public Vector2 offsetMax
		{
			get
			{
				Vector2 a = anchoredPosition;
				return EM.V2(a.x + m_sizeDelta.x * (1 - m_pivot.x), a.y + m_sizeDelta.y * (1 - m_pivot.y));
			}
			set
			{
				Vector2 cur = offsetMax;
				float dx = value.x - cur.x, dy = value.y - cur.y;
				m_sizeDelta = EM.V2(m_sizeDelta.x + dx, m_sizeDelta.y + dy);
				Vector2 a = anchoredPosition;
				anchoredPosition = EM.V2(a.x + dx * m_pivot.x, a.y + dy * m_pivot.y);
			}
		}

		public Rect rect => new Rect(-m_pivot.x * m_sizeDelta.x, -m_pivot.y * m_sizeDelta.y, m_sizeDelta.x, m_sizeDelta.y);

	}
}
