// Stand-in for the Unity engine's Camera, orthographic: it looks along its forward axis from its position and
// shows orthographicSize world units from the centre to the top of its pixel rect (the whole screen unless its
// viewport `rect` is set). It maps points between screen, viewport and world, and finds the collider under a
// screen point for the mouse messages (cameras of higher depth first, only the layers in the cullingMask).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class Camera : UnityEngine.Behaviour
	{
		public float orthographicSize { get; set; } = 5f;
		public bool orthographic { get; set; } = true;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		// the viewport rect, as fractions of the screen
		internal float vx, vy, vw = 1, vh = 1;
		float fixedAspect = -1;

		public Rect pixelRect
		{
			get => new Rect(vx * Screen.width, vy * Screen.height, vw * Screen.width, vh * Screen.height);
			set { float[] r = RectParts(value); vx = r[0] / Screen.width; vy = r[1] / Screen.height; vw = r[2] / Screen.width; vh = r[3] / Screen.height; }
		}
		public int pixelWidth => (int)Math.Round(vw * Screen.width);
		public int pixelHeight => (int)Math.Round(vh * Screen.height);
		public float aspect
		{
			get => fixedAspect > 0 ? fixedAspect : (pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight);
			set => fixedAspect = value;
		}

		static float[] RectParts(Rect r)
		{
			object boxed = r;
			float Get(string n)
			{
				PropertyInfo p = typeof(Rect).GetProperty(n);
				if (p != null) return Convert.ToSingle(p.GetValue(boxed));
				FieldInfo f = typeof(Rect).GetField(n);
				return f != null ? Convert.ToSingle(f.GetValue(boxed)) : 0f;
			}
			return new[] { Get("x"), Get("y"), Get("width"), Get("height") };
		}

		float HalfHeight => orthographicSize;
		float HalfWidth => orthographicSize * aspect;

		Vector3 LocalToWorld(Vector3 local) => EM.Add(transform.position, EM.Rotate(transform.rotation, local));
		Vector3 WorldToLocal(Vector3 world) => EM.Rotate(EM.Inverse(transform.rotation), EM.Sub(world, transform.position));

		public Vector3 ViewportToWorldPoint(Vector3 position) =>
			LocalToWorld(EM.V3((position.x - 0.5f) * 2 * HalfWidth, (position.y - 0.5f) * 2 * HalfHeight, position.z));
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 l = WorldToLocal(position);
			return EM.V3(l.x / (2 * HalfWidth) + 0.5f, l.y / (2 * HalfHeight) + 0.5f, l.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 position) =>
			EM.V3((position.x - vx * Screen.width) / (vw * Screen.width), (position.y - vy * Screen.height) / (vh * Screen.height), position.z);
		public Vector3 ViewportToScreenPoint(Vector3 position) =>
			EM.V3(vx * Screen.width + position.x * vw * Screen.width, vy * Screen.height + position.y * vh * Screen.height, position.z);
		public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));
		public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));

		// The enabled cameras on active objects of the scene.
		public static Camera[] allCameras => Engine.FindObjectsOfType(typeof(Camera)).Cast<Camera>().Where(c => c.enabled).ToArray();

		bool Contains(float sx, float sy) =>
			sx >= vx * Screen.width && sx <= (vx + vw) * Screen.width && sy >= vy * Screen.height && sy <= (vy + vh) * Screen.height;

		// The object whose enabled collider is under the screen point: cameras by depth, highest first; the
		// nearest hit to the camera among the objects on the layers that the camera draws.
		internal static GameObject PickCollider(float sx, float sy)
		{
			foreach (Camera cam in allCameras.OrderByDescending(c => c.depth))
			{
				if (!cam.Contains(sx, sy)) continue;
				Vector3 world = cam.ScreenToWorldPoint(EM.V3(sx, sy, 0));
				GameObject best = null;
				float bestDistance = float.MaxValue;
				foreach (GameObject g in Engine.AllSceneObjects(false))
				{
					if ((cam.cullingMask & (1 << g.layer)) == 0) continue;
					foreach (Component c in g.components)
					{
						if (c.destroyed || !Hit(c, world)) continue;
						float d = cam.WorldToLocal(g.transform.position).z;
						if (d < bestDistance) { bestDistance = d; best = g; }
					}
				}
				if (best != null) return best;
			}
			return null;
		}

		static bool Hit(Component c, Vector3 world)
		{
			Vector2 size, offset;
			if (c is BoxCollider2D box)
			{
				if (!box.enabled) return false;
				size = box.size;
				offset = box.offset;
			}
			else if (c is Collider col)
			{
				if (!col.enabled) return false;
				// A 3D collider: its world bounds when it has a shape, else a unit box around the object.
				Bounds b = col.bounds;
				if (b.size.x > 0 && b.size.y > 0)
					return world.x >= b.min.x && world.x <= b.max.x && world.y >= b.min.y && world.y <= b.max.y;
				size = EM.V2(1, 1);
				offset = EM.V2(0, 0);
			}
			else return false;
			Vector3 local = c.transform.InverseTransformPoint(world);
			return Math.Abs(local.x - offset.x) <= Math.Abs(size.x) / 2 && Math.Abs(local.y - offset.y) <= Math.Abs(size.y) / 2;
		}
	}
}
