// Stand-in for the Unity engine's SpriteRenderer: keeps its sprite and tint colour; draws nothing.
namespace UnityEngine
{
	public sealed class SpriteRenderer : UnityEngine.Renderer
	{
		[SerializeField] Sprite m_Sprite;
		[SerializeField] Color m_Color = Color.white;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }
	}
}
