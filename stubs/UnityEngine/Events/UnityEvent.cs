// Stand-in for the Unity engine's UnityEvent and UnityEvent<T0>: lists of handlers that Invoke calls
// in the order they were added.
namespace UnityEngine.Events
{
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { AddDelegate(call); }
		public void RemoveListener(UnityAction call) { RemoveDelegate(call); }

		public void Invoke()
		{
			foreach (UnityAction call in Snapshot())
				call();
		}
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { AddDelegate(call); }

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in Snapshot())
				call(arg0);
		}
	}
}
