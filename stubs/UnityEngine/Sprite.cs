// Stand-in for the Unity engine's Sprite: a sprite made from a texture, named after it; draws nothing.
namespace UnityEngine
{
	public sealed class Sprite : UnityEngine.Object
	{
		// a blank sprite (what Resources.Load gives for an image file)
		public Sprite()
		{
		}

		// the texture it was made from
		public Texture2D texture { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			Sprite sprite = new Sprite();
			sprite.texture = texture;
			if (texture != null)
				sprite.name = texture.name;
			return sprite;
		}
	}
}
