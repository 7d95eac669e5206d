// Stand-in for the Unity engine's Input: the pointer (mouse button 0, one touch) and keys of the current
// frame, given by the host (Host.SetPointer, Host.PressKey) and taken at the start of each frame; down and up
// edges come from the previous frame. It also sends the mouse messages (OnMouseDown, OnMouseDrag, OnMouseUp,
// OnMouseUpAsButton) to the collider under the pointer, as the engine does.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Input
	{
		static float nextX, nextY, curX, curY;
		static bool nextPressed, pressed, prevPressed;
		static HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>(), frameKeys = new HashSet<KeyCode>();
		static GameObject mouseTarget;
		static readonly Compass theCompass = new Compass();

		public static bool GetMouseButton(int button) => button == 0 && pressed;
		public static bool GetMouseButtonDown(int button) => button == 0 && pressed && !prevPressed;
		public static bool GetMouseButtonUp(int button) => button == 0 && !pressed && prevPressed;
		public static Vector3 mousePosition => EM.V3(curX, curY, 0);
		public static bool GetKeyDown(KeyCode key) => frameKeys.Contains(key);
		public static bool simulateMouseWithTouches { get; set; } = true;
		public static Compass compass => theCompass;

		internal static void SetPointer(float x, float y, bool isPressed)
		{
			nextX = x;
			nextY = y;
			nextPressed = isPressed;
		}

		internal static void PressKey(KeyCode key) => pendingKeys.Add(key);

		internal static void NextFrame()
		{
			prevPressed = pressed;
			pressed = nextPressed;
			curX = nextX;
			curY = nextY;
			frameKeys = pendingKeys;
			pendingKeys = new HashSet<KeyCode>();
		}

		internal static void Reset()
		{
			nextX = nextY = curX = curY = 0;
			nextPressed = pressed = prevPressed = false;
			pendingKeys.Clear();
			frameKeys = new HashSet<KeyCode>();
			mouseTarget = null;
			theCompass.enabled = false;
		}

		internal static void SendMouseMessages()
		{
			if (pressed && !prevPressed)
			{
				mouseTarget = Camera.PickCollider(curX, curY);
				if (mouseTarget != null) Send(mouseTarget, "OnMouseDown");
			}
			else if (pressed && mouseTarget != null)
				Send(mouseTarget, "OnMouseDrag");
			if (!pressed && prevPressed && mouseTarget != null)
			{
				GameObject target = mouseTarget;
				mouseTarget = null;
				Send(target, "OnMouseUp");
				if (Camera.PickCollider(curX, curY) == target) Send(target, "OnMouseUpAsButton");
			}
		}

		static void Send(GameObject g, string message)
		{
			if (g && g.isLive) Engine.SendMessage(g, message, null);
		}
	}
}
