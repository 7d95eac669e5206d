// Stand-in for the Unity engine's WaitForFixedUpdate: there is no physics step here, a coroutine resumes the next frame.
namespace UnityEngine
{
	public sealed class WaitForFixedUpdate : UnityEngine.YieldInstruction
	{
	}
}
