// Stand-in for the Unity engine's WaitForSeconds: a coroutine waits that many seconds of scaled game time.
namespace UnityEngine
{
	public sealed class WaitForSeconds : UnityEngine.YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
