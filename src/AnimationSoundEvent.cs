/*
 * Plays the clip it is given on this object through NNAudio, using this component's delay, pitch,
 * volume, 2D/3D blend and distance settings.
 */
using UnityEngine;

public class AnimationSoundEvent : MonoBehaviour
{
	public float delay;

	[Range(0, 1)]
	public float twoD3D;

	[Range(0, 1)]
	public float volume = 1;

	[Range(-1, 3)]
	public float pitch = 1;

	public float distance = 320;


	public void PlayAudioClip(AudioClip audioClip) 
	{
		if (audioClip != null) {
			NNAudio.playAudioClipOn (audioClip, gameObject, Vector3.zero, delay, pitch, volume, twoD3D, distance);
		} else {
			Debug.Log ("Audio source or clip missing");
		}
	}
}
