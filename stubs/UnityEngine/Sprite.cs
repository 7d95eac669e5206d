// Stand-in for the Unity engine's Sprite: a region of a texture with a pivot and a pixels-per-unit
// scale; draws nothing.
namespace UnityEngine
{
	public sealed class Sprite : UnityEngine.Object
	{
		Texture2D m_Texture;
		Rect m_Rect;
		Vector2 m_Pivot;
		float m_PixelsPerUnit = 100f;

		// a blank sprite (what Resources.Load gives for an image file)
		public Sprite()
		{
		}

		public Texture2D texture { get { return m_Texture; } }
		public Rect rect { get { return m_Rect; } }
		// the pivot in pixels from the rect's corner, as the engine reports it
		public Vector2 pivot { get { return new Vector2(m_Pivot.x * m_Rect.width, m_Pivot.y * m_Rect.height); } }
		public float pixelsPerUnit { get { return m_PixelsPerUnit; } }

		public Bounds bounds
		{
			get
			{
				Vector2 size = new Vector2(m_Rect.width, m_Rect.height) / m_PixelsPerUnit;
				Vector2 center = new Vector2((0.5f - m_Pivot.x) * size.x, (0.5f - m_Pivot.y) * size.y);
				return new Bounds(center, new Vector3(size.x, size.y, 0f));
			}
		}

		// pivot is relative to the rect (0..1), as the engine takes it
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			Sprite sprite = new Sprite();
			sprite.m_Texture = texture;
			sprite.m_Rect = rect;
			sprite.m_Pivot = pivot;
			sprite.m_PixelsPerUnit = pixelsPerUnit;
			if (texture != null)
				sprite.name = texture.name;
			return sprite;
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return Create(texture, rect, pivot, 100f);
		}
	}
}
