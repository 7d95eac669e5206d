// Stand-in for the Unity engine's UI MaskableGraphic: a Graphic that a mask can clip.
namespace UnityEngine.UI
{
	public abstract class MaskableGraphic : UnityEngine.UI.Graphic
	{
	}
}
