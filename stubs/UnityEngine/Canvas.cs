// Stand-in for the Unity engine's Canvas: the root of a UI; keeps its scale factor (default 1) and camera.
// Its pixel rect is the whole screen.
namespace UnityEngine
{
	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : UnityEngine.Behaviour
	{
		[SerializeField] float m_ScaleFactor = 1f;
		[SerializeField] Camera m_Camera;

		public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = value; } }
		public Camera worldCamera { get { return m_Camera; } set { m_Camera = value; } }
		public Rect pixelRect { get { return new Rect(0f, 0f, Screen.width, Screen.height); } }
	}
}
