// Stand-in for the Unity engine's Coroutine: the handle of a running coroutine (see Coroutines.cs); yielding
// it waits until it has finished.
using System.Collections;

namespace UnityEngine
{
	public sealed class Coroutine : UnityEngine.YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		// What it waits for: null = a frame; a Coroutine, AsyncOperation or WWW; or the wait kinds below.
		internal object waitingFor;
		internal int yieldFrame;
		internal float resumeTime;
		internal bool endOfFrame;

		internal Coroutine() { }
	}
}
