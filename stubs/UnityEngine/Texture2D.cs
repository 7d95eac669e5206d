// Stand-in for the Unity engine's Texture2D: keeps its size; holds no pixels.
namespace UnityEngine
{
	public sealed class Texture2D : UnityEngine.Texture
	{
		// a blank texture (what Resources.Load gives for an image file)
		public Texture2D()
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_Width = width;
			m_Height = height;
		}
	}
}
