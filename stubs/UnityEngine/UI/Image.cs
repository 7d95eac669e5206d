// Stand-in for the Unity engine's UI Image: keeps its sprite and fill amount (0..1, default 1);
// draws nothing.
namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class Image : UnityEngine.UI.MaskableGraphic
	{
		[SerializeField] Sprite m_Sprite;
		[SerializeField] float m_FillAmount = 1f;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
	}
}
