// Stand-in for the Unity engine's MonoBehaviour: the base of the game's scripts. The engine calls their
// messages (Awake, Start, Update, ...) by reflection (see Engine in Host.cs); Invoke and coroutines run in
// the frame loop (Coroutines.cs).
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : UnityEngine.Behaviour
	{
		// Lifecycle state, kept by the Engine.
		internal bool awoken, enabledState, started, startQueued, registered;


		public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine, null);
		public Coroutine StartCoroutine(string methodName) => Coroutines.StartByName(this, methodName, null, false);
		public Coroutine StartCoroutine(string methodName, object value) => Coroutines.StartByName(this, methodName, value, true);
		public void StopCoroutine(string methodName) => Coroutines.StopByName(this, methodName);
		public void StopAllCoroutines() => Coroutines.StopAll(this);

		public void Invoke(string methodName, float time) => Coroutines.AddInvoke(this, methodName, time, -1f);
		public void CancelInvoke(string methodName) => Coroutines.CancelInvoke(this, methodName);
	}
}
