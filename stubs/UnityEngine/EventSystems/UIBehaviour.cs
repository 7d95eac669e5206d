// Stand-in for the Unity engine's UIBehaviour: the base of the UI components (a MonoBehaviour).
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : UnityEngine.MonoBehaviour
	{
		// whether the component is enabled on an active object, as the UI checks before acting
		public virtual bool IsActive()
		{
			return isActiveAndEnabled;
		}
	}
}
