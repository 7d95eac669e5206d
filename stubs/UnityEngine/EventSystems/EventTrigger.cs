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

		public Rect screenRect => EventSystem.ScreenRect(transform);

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
