// Stand-in for the Unity engine's Texture: an image asset with a size in pixels; holds no pixels.
namespace UnityEngine
{
	public class Texture : UnityEngine.Object
	{
		protected int m_Width;
		protected int m_Height;

		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
	}
}
