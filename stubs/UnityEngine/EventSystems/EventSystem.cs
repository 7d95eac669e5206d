// Stand-in for the Unity UI's EventSystem: nothing is drawn, so whether the pointer is over a UI element is
// what the host says (Host.pointerOverUI; a `click` on a UI object sets it). `current` is the last enabled
// one in the scene; a scene with UI always has one in the engine, so without one `current` is a shared
// instance outside the scene.
namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		static EventSystem enabledOne, standIn;

		public static EventSystem current
		{
			get
			{
				if (enabledOne) return enabledOne;
				if (!standIn) standIn = (EventSystem)new GameObject("EventSystem", false).AddComponentDetached(typeof(EventSystem));
				return standIn;
			}
			set => enabledOne = value;
		}

		public bool IsPointerOverGameObject() => Host.pointerOverUI;
		public bool IsPointerOverGameObject(int pointerId) => Host.pointerOverUI;

		void OnEnable() { enabledOne = this; }
		void OnDisable() { if (enabledOne == this) enabledOne = null; }
	}
}
