// Stand-in for the Unity engine's AsyncOperation: a background operation (a scene load, unloading assets);
// a coroutine that yields it waits until isDone.
using System;

namespace UnityEngine
{
	public class AsyncOperation : UnityEngine.YieldInstruction
	{
		internal bool m_isDone;
		public bool isDone => m_isDone;
		public float progress => m_isDone ? 1f : 0f;
		public event Action<AsyncOperation> completed;

		internal void Finish()
		{
			m_isDone = true;
			completed?.Invoke(this);
		}
	}
}
