// Stand-in for the Unity engine's EventTrigger: lets a layout bind handlers to pointer events on a UI
// object. Each frame it reads the mouse (button 0): a press inside the object's screen rect raises
// pointerDown; while that press is held, each frame the pointer moved raises drag; its release raises
// pointerUp. The screen rect is the RectTransform's rect around its world position, seen through the
// camera of highest depth that draws the object's layer.
using UnityEngine.Events;
using System;

namespace UnityEngine.EventSystems
{
	public class EventTrigger : UnityEngine.MonoBehaviour
	{
		public UnityEvent pointerDown = new UnityEvent();
		public UnityEvent drag = new UnityEvent();
		public UnityEvent pointerUp = new UnityEvent();

		[NonSerialized] bool pressed;
		[NonSerialized] Vector3 lastPointer;

		// the object's rect on screen: its RectTransform's rect (sizeDelta around the pivot) scaled by the
		// world scale, at its world position
		public Rect screenRect
		{
			get
			{
				RectTransform rt = transform as RectTransform;
				Rect local = rt != null ? rt.rect : new Rect(0f, 0f, 0f, 0f);
				Vector3 scale = Vector3.one;
				for (Transform t = transform; t != null; t = t.parent)
					scale.Scale(t.localScale);
				Vector3 p = transform.position;
				// Seen through the camera that draws the object's layer, as a tap would see it.
				Camera camera = null;
				foreach (Camera c in Camera.allCameras)
					if ((c.cullingMask & (1 << gameObject.layer)) != 0 && (camera == null || c.depth > camera.depth))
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
		}

		void Update()
		{
			Vector3 pointer = Input.mousePosition;
			if (Input.GetMouseButtonDown(0))
			{
				Rect r = screenRect;
				if (pointer.x >= r.xMin && pointer.x <= r.xMax && pointer.y >= r.yMin && pointer.y <= r.yMax)
				{
					pressed = true;
					lastPointer = pointer;
					pointerDown.Invoke();
				}
			}
			else if (pressed && Input.GetMouseButton(0) && pointer != lastPointer)
			{
				lastPointer = pointer;
				drag.Invoke();
			}
			if (pressed && Input.GetMouseButtonUp(0))
			{
				pressed = false;
				pointerUp.Invoke();
			}
		}

		void OnDisable()
		{
			pressed = false;
		}
	}
}
