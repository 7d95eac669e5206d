// Stand-in for the Unity UI's EventSystem: the pointer is over UI when an active raycast target graphic
// (Image, Text) whose parents' canvas groups let raycasts through holds it in its rect on screen, or when the host
// says so (Host.pointerOverUI; a `click` on a UI object sets it). `current` is the last enabled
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

		public bool IsPointerOverGameObject() => Host.pointerOverUI || PointerOverGraphic();

		static bool PointerOverGraphic()
		{
			Vector3 pointer = Input.mousePosition;
			foreach (UI.Graphic graphic in Object.FindObjectsOfType<UI.Graphic>())
			{
				if (!graphic.isActiveAndEnabled || !graphic.raycastTarget || !ScreenRect(graphic.transform).Contains(new Vector2(pointer.x, pointer.y))) continue;
				bool blocked = false;
				foreach (CanvasGroup group in graphic.GetComponentsInParent<CanvasGroup>())
					blocked |= !group.blocksRaycasts;
				if (!blocked) return true;
			}
			return false;
		}

		// An object's rect on screen: its RectTransform's rect (sizeDelta around the pivot) scaled by
		// the world scale, at its world position, seen through the camera that draws its layer.
		internal static Rect ScreenRect(Transform transform)
		{
			RectTransform rt = transform as RectTransform;
			Rect local = rt != null ? rt.rect : new Rect(0f, 0f, 0f, 0f);
			Vector3 scale = Vector3.one;
			for (Transform t = transform; t != null; t = t.parent)
				scale.Scale(t.localScale);
			Vector3 p = transform.position;
			Camera camera = null;
			foreach (Camera c in Camera.allCameras)
				if ((c.cullingMask & (1 << transform.gameObject.layer)) != 0 && (camera == null || c.depth > camera.depth))
					camera = c;
			if (camera != null)
			{
				p = camera.WorldToScreenPoint(p);
				scale *= camera.pixelHeight / (2f * camera.orthographicSize);
			}
			float x0 = p.x + local.xMin * scale.x;
			float x1 = p.x + local.xMax * scale.x;
			float y0 = p.y + local.yMin * scale.y;
			float y1 = p.y + local.yMax * scale.y;
			return Rect.MinMaxRect(Mathf.Min(x0, x1), Mathf.Min(y0, y1), Mathf.Max(x0, x1), Mathf.Max(y0, y1));
		}

		void OnEnable() { enabledOne = this; }
		void OnDisable() { if (enabledOne == this) enabledOne = null; }
	}
}
