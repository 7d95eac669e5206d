// Helper of the engine stand-in (not engine API): the coroutines and Invokes of MonoBehaviours, run by the
// frame loop (Engine.Frame in Host.cs). A coroutine runs at once up to its first yield, then resumes after the
// Updates of a later frame when what it waits for is there: null or any other object (the next frame),
// WaitForSeconds (scaled time), WaitForFixedUpdate (the next frame), WaitForEndOfFrame (after LateUpdate), a
// nested IEnumerator or a Coroutine (until it ends), AsyncOperation (until isDone) or WWW (until it has
// finished). It stops when its object is destroyed or deactivated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Coroutines
	{
		const float Epsilon = 1e-4f;
		static readonly List<Coroutine> running = new List<Coroutine>();

		class InvokeEntry
		{
			public MonoBehaviour owner;
			public string name;
			public float due, repeat;
			public long order;
		}
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static long invokeOrder;

		internal static void Reset()
		{
			running.Clear();
			invokes.Clear();
		}

		static bool Alive(MonoBehaviour mb) => !mb.destroyed && mb.m_gameObject != null && mb.m_gameObject.isLive;

		internal static Coroutine Start(MonoBehaviour mb, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (!Alive(mb))
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = mb, routine = routine, methodName = methodName };
			running.Add(c);
			Step(c);
			return c;
		}

		internal static Coroutine StartByName(MonoBehaviour mb, string methodName, object value, bool hasValue)
		{
			MethodInfo pick = null;
			foreach (MethodInfo m in Engine.FindMethods(mb.GetType(), methodName))
			{
				if (!typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) continue;
				int n = m.GetParameters().Length;
				if (n == (hasValue ? 1 : 0)) { pick = m; break; }
				if (n <= 1 && pick == null) pick = m;
			}
			if (pick == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			if (!Alive(mb))
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
				return null;
			}
			object[] args = null;
			if (pick.GetParameters().Length == 1)
			{
				Type pt = pick.GetParameters()[0].ParameterType;
				args = new[] { value == null && pt.IsValueType ? Activator.CreateInstance(pt) : value };
			}
			return Start(mb, Engine.Invoke(mb, pick, args) as IEnumerator, methodName);
		}

		static void Step(Coroutine c)
		{
			try
			{
				if (!c.routine.MoveNext())
				{
					Finish(c);
					return;
				}
			}
			catch (Exception e)
			{
				Engine.LogException(e);
				Finish(c);
				return;
			}
			object y = c.routine.Current;
			c.waitingFor = null;
			c.endOfFrame = false;
			c.yieldFrame = Time.frameCount;
			switch (y)
			{
				case WaitForSeconds w:
					c.waitingFor = w;
					c.resumeTime = Time.time + w.seconds;
					break;
				case WaitForEndOfFrame _:
					c.endOfFrame = true;
					break;
				case Coroutine k:
					c.waitingFor = k;
					break;
				case IEnumerator e:
					if (!c.done) c.waitingFor = Start(c.owner, e, null);
					break;
				case AsyncOperation a:
					c.waitingFor = a;
					break;
				case WWW www:
					c.waitingFor = www;
					break;
			}
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			running.Remove(c);
		}

		static bool Ready(Coroutine c)
		{
			if (c.endOfFrame) return false;
			bool later = Time.frameCount > c.yieldFrame;
			switch (c.waitingFor)
			{
				case null: return later;
				case WaitForSeconds _: return later && Time.time + Epsilon >= c.resumeTime;
				case Coroutine k: return later && k.done;
				case AsyncOperation a: return later && a.isDone;
				// Frames run faster than real time: a download is waited for, so it lands the next frame.
				case WWW w: return later && w.Wait();
				default: return later;
			}
		}

		internal static void RunFrame()
		{
			foreach (Coroutine c in running.ToArray())
			{
				if (c.done) continue;
				if (!Alive(c.owner)) { Finish(c); continue; }
				if (Ready(c)) Step(c);
			}
		}

		internal static void RunEndOfFrame()
		{
			foreach (Coroutine c in running.Where(c => c.endOfFrame).ToArray())
			{
				if (c.done) continue;
				if (!Alive(c.owner)) { Finish(c); continue; }
				Step(c);
			}
		}

		internal static void StopByName(MonoBehaviour mb, string methodName)
		{
			foreach (Coroutine c in running.Where(c => c.owner == (object)mb && c.methodName == methodName).ToArray()) Finish(c);
		}

		internal static void StopAll(MonoBehaviour mb)
		{
			foreach (Coroutine c in running.Where(c => c.owner == (object)mb).ToArray()) Finish(c);
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour mb, string methodName, float time, float repeatRate)
		{
			if (mb.destroyed) return;
			invokes.Add(new InvokeEntry { owner = mb, name = methodName, due = Time.time + Math.Max(0, time), repeat = repeatRate, order = invokeOrder++ });
		}

		internal static void CancelInvoke(MonoBehaviour mb, string methodName)
		{
			invokes.RemoveAll(e => e.owner == (object)mb && (methodName == null || e.name == methodName));
		}

		// Calls the invokes that are due, earliest first; as in the engine, an inactive object's invokes
		// still run, a destroyed one's are dropped.
		internal static void RunInvokes()
		{
			float now = Time.time + Epsilon;
			foreach (InvokeEntry e in invokes.Where(e => e.due <= now).OrderBy(e => e.due).ThenBy(e => e.order).ToList())
			{
				if (!invokes.Contains(e)) continue;
				if (e.repeat > 0 && !e.owner.destroyed) e.due += e.repeat;
				else invokes.Remove(e);
				if (e.owner.destroyed) continue;
				MethodInfo m = Engine.FindMethod(e.owner.GetType(), e.name);
				if (m == null)
				{
					Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.name + " couldn't be called.");
					continue;
				}
				Engine.Invoke(e.owner, m, null);
			}
		}
	}
}
