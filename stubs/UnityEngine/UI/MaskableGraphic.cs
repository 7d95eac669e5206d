// Stand-in for the Unity engine's UI MaskableGraphic: a Graphic that a mask can clip.
namespace UnityEngine.UI
{
	public abstract class MaskableGraphic : UnityEngine.UI.Graphic
	{
		[SerializeField] bool m_Maskable = true;

		public bool maskable { get { return m_Maskable; } set { m_Maskable = value; } }
	}
}
