// The engine stand-in's host side (not engine API): `Host` is what the start (Player/) and the tests use to
// load a scene, run frames and give the input of the next frame. `Engine` is the stand-in's own inside: the
// scene's root objects, the scripts' lifecycle called by reflection, SendMessage, Destroy, and the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		// Game time of one frame: the game runs at 30 frames per second of game time.
		public static float frameTime = 1f / 30f;
		// Where Resources/, Scenes/ and StreamingAssets/ are.
		public static string dataRoot = AppContext.BaseDirectory;
		// What EventSystem.IsPointerOverGameObject answers.
		public static bool pointerOverUI;
		// Set by Application.Quit.
		public static bool quitRequested;

		// Clears the scene, the assets cache, time, input and the prefs cache (between tests).
		public static void Reset()
		{
			Engine.Reset();
		}

		// Adds Scenes/<name>.json to the scene; Awake/OnEnable run at once, Start before the first Update.
		public static void LoadScene(string name)
		{
			Layout.LoadScene(name);
		}

		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames; i++) Engine.Frame();
		}

		// Runs frames of frameTime game time until `seconds` have passed.
		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / frameTime - 1e-4);
			Step(Math.Max(frames, 0));
		}

		// The mouse button 0 / touch state and position, from the next frame on until changed.
		public static void SetPointer(Vector2 screenPosition, bool pressed) => Input.SetPointer(screenPosition.x, screenPosition.y, pressed);

		// A key that is down during the next frame only.
		public static void PressKey(KeyCode key) => Input.PressKey(key);
	}

	internal static class Engine
	{
		internal static readonly List<GameObject> roots = new List<GameObject>();
		// Scripts that have been awoken in the scene, in order; Update/LateUpdate go through it.
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
		static readonly List<(Object obj, float due)> pendingDestroys = new List<(Object, float)>();

		internal static void Reset()
		{
			foreach (GameObject g in roots.ToArray()) MarkDestroyed(g);
			roots.Clear();
			behaviours.Clear();
			pendingStart.Clear();
			pendingDestroys.Clear();
			Coroutines.Reset();
			Resources.Reset();
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Reset();
			Application.Reset();
			Screen.width = 1080;
			Screen.height = 1920;
			Host.pointerOverUI = false;
			Host.quitRequested = false;
		}

		static void MarkDestroyed(GameObject g)
		{
			g.destroyed = true;
			foreach (Component c in g.components) c.destroyed = true;
			foreach (Transform t in g.transform.children) MarkDestroyed(t.gameObject);
		}

		// ---- the frame ----

		internal static void Frame()
		{
			Time.Advance(Host.frameTime);
			Input.NextFrame();
			Application.RunPendingLoads();
			RunStarts();
			Input.SendMouseMessages();
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.enabledState && mb.started && !mb.destroyed) Call(mb, "Update");
			Coroutines.RunInvokes();
			Coroutines.RunFrame();
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.enabledState && mb.started && !mb.destroyed) Call(mb, "LateUpdate");
			Coroutines.RunEndOfFrame();
			RunDestroys();
			behaviours.RemoveAll(b => b.destroyed);
		}

		static void RunStarts()
		{
			while (pendingStart.Count > 0)
			{
				MonoBehaviour[] batch = pendingStart.ToArray();
				pendingStart.Clear();
				foreach (MonoBehaviour mb in batch)
				{
					mb.startQueued = false;
					if (mb.destroyed || mb.started || !mb.enabledState) continue;
					mb.started = true;
					object r = Call(mb, "Start");
					if (r is IEnumerator e) Coroutines.Start(mb, e, null);
				}
			}
		}

		static void RunDestroys()
		{
			float now = Time.time;
			var due = pendingDestroys.Where(p => p.due <= now).ToList();
			pendingDestroys.RemoveAll(p => p.due <= now);
			foreach (var p in due)
				if (!p.obj.destroyed) DestroyNow(p.obj);
		}

		// ---- lifecycle ----

		internal static void SetInScene(GameObject g, bool inScene)
		{
			g.inScene = inScene;
			foreach (Transform t in g.transform.children) SetInScene(t.gameObject, inScene);
		}

		// g has just become live (in the scene and active in the hierarchy): Awake and OnEnable its scripts and
		// those of its active children; its audio sources with a clip and playOnAwake play.
		internal static void Activate(GameObject g)
		{
			foreach (Component c in g.components.ToArray())
			{
				if (!g.isLive) return;
				if (c is MonoBehaviour mb && !mb.destroyed) AwakeAndEnable(mb);
				else if (c is AudioSource a && a.enabled && a.playOnAwake && a.clip != null) a.Play();
			}
			foreach (Transform t in g.transform.children.ToArray())
				if (g.isLive && t.gameObject.m_active && !t.destroyed) Activate(t.gameObject);
		}

		internal static void AwakeAndEnable(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				if (!mb.registered) { mb.registered = true; behaviours.Add(mb); }
				Call(mb, "Awake");
			}
			if (mb.m_enabled && !mb.enabledState && !mb.destroyed && mb.gameObject.isLive)
			{
				mb.enabledState = true;
				Call(mb, "OnEnable");
				QueueStart(mb);
			}
		}

		static void QueueStart(MonoBehaviour mb)
		{
			if (mb.started || mb.startQueued) return;
			mb.startQueued = true;
			pendingStart.Add(mb);
		}

		// g has just stopped being live: OnDisable its enabled scripts, their coroutines stop.
		internal static void Deactivate(GameObject g)
		{
			foreach (Component c in g.components.ToArray())
			{
				if (c is MonoBehaviour mb)
				{
					if (mb.enabledState)
					{
						mb.enabledState = false;
						Call(mb, "OnDisable");
					}
					Coroutines.StopAll(mb);
				}
			}
			foreach (Transform t in g.transform.children.ToArray())
				if (t.gameObject.m_active) Deactivate(t.gameObject);
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (mb.destroyed || mb.m_gameObject == null || !mb.m_gameObject.isLive) return;
			if (mb.m_enabled) AwakeAndEnable(mb);
			else if (mb.enabledState)
			{
				mb.enabledState = false;
				Call(mb, "OnDisable");
			}
		}

		// ---- destroy ----

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			pendingDestroys.Add((obj, Time.time + Math.Max(0, delay)));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject g) DestroyGameObject(g, true);
			else if (obj is Transform)
				Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
			else if (obj is Component c) DestroyComponent(c);
			else obj.destroyed = true;
		}

		static void DestroyGameObject(GameObject g, bool detach)
		{
			if (g.destroyed) return;
			if (g.isLive) Deactivate(g);
			foreach (Transform t in g.transform.children.ToArray()) DestroyGameObject(t.gameObject, false);
			foreach (Component c in g.components.ToArray())
				if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
			foreach (Component c in g.components)
			{
				c.destroyed = true;
				if (c is MonoBehaviour mb) { Coroutines.StopAll(mb); Coroutines.CancelInvoke(mb, null); }
			}
			g.destroyed = true;
			if (detach)
			{
				Transform p = g.transform.m_parent;
				if (p != null) p.children.Remove(g.transform);
				else roots.Remove(g);
			}
		}

		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				if (mb.enabledState) { mb.enabledState = false; Call(mb, "OnDisable"); }
				if (mb.awoken) Call(mb, "OnDestroy");
				Coroutines.StopAll(mb);
				Coroutines.CancelInvoke(mb, null);
			}
			c.destroyed = true;
			c.m_gameObject?.components.Remove(c);
		}

		// ---- finding ----

		internal static IEnumerable<GameObject> AllSceneObjects(bool includeInactive)
		{
			foreach (GameObject r in roots.ToArray())
				foreach (GameObject g in Walk(r, includeInactive))
					yield return g;
		}

		static IEnumerable<GameObject> Walk(GameObject g, bool includeInactive)
		{
			if (g.destroyed || (!includeInactive && !g.m_active)) yield break;
			yield return g;
			foreach (Transform t in g.transform.children.ToArray())
				foreach (GameObject c in Walk(t.gameObject, includeInactive))
					yield return c;
		}

		internal static GameObject FindInScene(string path, bool includeInactive)
		{
			if (path.StartsWith("/"))
			{
				string[] parts = path.Substring(1).Split(new[] { '/' }, 2);
				foreach (GameObject r in roots.ToArray())
				{
					if (r.destroyed || r.name != parts[0] || (!includeInactive && !r.m_active)) continue;
					if (parts.Length == 1) return r;
					Transform t = FindPath(r.transform, parts[1], includeInactive);
					if (t != null) return t.gameObject;
				}
				return null;
			}
			if (!path.Contains('/'))
				return AllSceneObjects(includeInactive).FirstOrDefault(g => g.name == path);
			string[] split = path.Split(new[] { '/' }, 2);
			foreach (GameObject g in AllSceneObjects(includeInactive))
			{
				if (g.name != split[0]) continue;
				Transform t = FindPath(g.transform, split[1], includeInactive);
				if (t != null) return t.gameObject;
			}
			return null;
		}

		static Transform FindPath(Transform from, string path, bool includeInactive)
		{
			Transform t = from;
			foreach (string part in path.Split('/'))
			{
				if (part.Length == 0) continue;
				t = t.children.FirstOrDefault(c => !c.destroyed && c.gameObject.name == part && (includeInactive || c.gameObject.m_active));
				if (t == null) return null;
			}
			return t;
		}

		internal static IEnumerable<Object> FindObjectsOfType(Type type)
		{
			foreach (GameObject g in AllSceneObjects(false))
			{
				if (type.IsInstanceOfType(g)) yield return g;
				foreach (Component c in g.components.ToArray())
					if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		internal static bool TypeHasName(Type t, string name)
		{
			for (; t != null; t = t.BaseType)
				if (t.Name == name || t.FullName == name) return true;
			return false;
		}

		// ---- messages by reflection ----

		const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string), MethodInfo> noArgMethods = new Dictionary<(Type, string), MethodInfo>();

		// The parameterless method of that name at any access level, inherited ones included.
		internal static MethodInfo FindMethod(Type type, string name)
		{
			if (noArgMethods.TryGetValue((type, name), out MethodInfo found)) return found;
			found = FindMethods(type, name).FirstOrDefault(m => m.GetParameters().Length == 0);
			noArgMethods[(type, name)] = found;
			return found;
		}

		internal static IEnumerable<MethodInfo> FindMethods(Type type, string name)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(AnyInstance))
					if (m.Name == name && !m.IsGenericMethodDefinition) yield return m;
		}

		// Calls a message if the script has it; an exception is logged and the frame goes on.
		internal static object Call(object target, string method)
		{
			MethodInfo m = FindMethod(target.GetType(), method);
			return m == null ? null : Invoke(target, m, null);
		}

		internal static object Invoke(object target, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e) when (e.InnerException != null)
			{
				LogException(e.InnerException);
			}
			catch (Exception e)
			{
				LogException(e);
			}
			return null;
		}

		// Type, message and the stack of the script's code (the reflection frames of the call are left out).
		internal static void LogException(Exception e)
		{
			string[] stack = (e.StackTrace ?? "").Split('\n')
				.Where(l => !l.Contains(" System.Reflection.") && !l.Contains(" InvokeStub_")).Select(l => l.TrimEnd('\r')).ToArray();
			Debug.LogError(e.GetType().FullName + ": " + e.Message + (stack.Length > 0 ? "\n" + string.Join("\n", stack) : ""));
		}

		// Calls the method on every component of g that has it; true if one had it.
		internal static bool SendMessage(GameObject g, string methodName, object value)
		{
			bool received = false;
			foreach (Component c in g.components.ToArray())
			{
				if (c.destroyed) continue;
				MethodInfo one = null, none = null;
				foreach (MethodInfo m in FindMethods(c.GetType(), methodName))
				{
					int n = m.GetParameters().Length;
					if (n == 1 && one == null) one = m;
					else if (n == 0 && none == null) none = m;
				}
				MethodInfo pick = value != null ? (one ?? none) : (none ?? one);
				if (pick == null) continue;
				received = true;
				object[] args = null;
				if (pick.GetParameters().Length == 1)
				{
					Type pt = pick.GetParameters()[0].ParameterType;
					if (value == null && pt.IsValueType) args = new[] { Activator.CreateInstance(pt) };
					else args = new[] { value };
				}
				object r = Invoke(c, pick, args);
				if (r is IEnumerator e && c is MonoBehaviour mb) Coroutines.Start(mb, e, null);
			}
			return received;
		}
	}
}
