// Stand-in for the Unity engine's AudioBehaviour: the base of the audio components.
namespace UnityEngine
{
	public class AudioBehaviour : UnityEngine.Behaviour
	{
	}
}
