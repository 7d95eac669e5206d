// Stand-in for the Unity engine's UI Image: keeps its sprite; draws nothing.
namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class Image : UnityEngine.UI.MaskableGraphic
	{
		[SerializeField] Sprite m_Sprite;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
	}
}
