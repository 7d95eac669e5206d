// Stand-in for the Unity engine's UI Text: keeps its string; draws nothing.
namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class Text : UnityEngine.UI.MaskableGraphic
	{
		[SerializeField] string m_Text = "";

		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	}
}
