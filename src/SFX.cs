/*
 * Plays clips loaded from Resources by path in one of two ways. One goes through this object's
 * AudioSource with a pitch and a delay. The other is a one-shot at a world position, skipped when
 * the sound volume is zero.
 */
using UnityEngine;


public class SFX : MonoBehaviour
{
	AudioSource source;
	
	void Start ()
	{
		source = GetComponent<AudioSource>();
	}
	
	void Update ()
	{
		
	}
	
	public void playAudioClipByName(string clipName, float pitch = 1, float delay = 0)
	{
		AudioClip clip = Resources.Load(clipName, typeof (AudioClip)) as AudioClip;
		
		source.clip = clip;
		source.pitch = pitch;
		source.PlayDelayed(delay);
	}
	
	public static void playAudioClipByNameAtPosition(string clipName, Vector3 pos, float pitch = 1, float volume = 1, float delay = 0)
	{
		if (Globals.Instance.gameController.soundsVolume == 0)
			return;
		
		AudioClip clip = Resources.Load(clipName, typeof (AudioClip)) as AudioClip;
		AudioSource.PlayClipAtPoint (clip, pos, volume);
	}
}
