// Stand-in for the Unity engine's UnityEventBase and UnityAction delegates: the base of the events that
// UI components raise and that layouts bind handlers to.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		// the handlers, in the order they were added
		protected readonly List<Delegate> listeners = new List<Delegate>();


		protected void AddDelegate(Delegate call)
		{
			if (call != null)
				listeners.Add(call);
		}

		protected void RemoveDelegate(Delegate call)
		{
			listeners.RemoveAll(d => d.Equals(call));
		}


		// the handlers to call now (a handler may add or remove handlers while the event runs)
		protected Delegate[] Snapshot()
		{
			return listeners.ToArray();
		}
	}
}
