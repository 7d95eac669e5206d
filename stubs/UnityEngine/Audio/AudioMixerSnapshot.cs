// Stand-in for the Unity engine's AudioMixerSnapshot: a saved mixer state. TransitionTo makes it the
// current snapshot (no sound is mixed); `current` is the last one transitioned to.
namespace UnityEngine.Audio
{
	public class AudioMixerSnapshot : UnityEngine.Object
	{
		public static AudioMixerSnapshot current { get; private set; }

		public void TransitionTo(float timeToReach)
		{
			current = this;
			Debug.Log("AudioMixerSnapshot.TransitionTo " + name + " over " + timeToReach + " s");
		}
	}
}
