// Stand-in for the Unity engine's UI Graphic: the base of the UI elements that are drawn (Text, Image);
// keeps the colour (default white); draws nothing. UI elements sit on a RectTransform (added with them).
namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UnityEngine.EventSystems.UIBehaviour
	{
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] bool m_RaycastTarget = true;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		// Whether a pointer over it counts as over the UI (EventSystem.IsPointerOverGameObject).
		public bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
		public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }
	}
}
