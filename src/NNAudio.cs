using UnityEngine;

/// <summary>
/// Plays a one-shot sound by spawning a copy of the Prefabs/NNAudio resource under a target object.
/// It sets up that copy's AudioSource, plays the clip, and destroys the copy after the clip ends.
/// The static methods are the way in, and they do nothing when the game controller's sound volume
/// is zero.
/// </summary>
public class NNAudio : MonoBehaviour
{
  [SerializeField]
  AudioSource source;

  public Vector3 zero
  {
    get { return new Vector3(0, 0, 0); }
  }

  void Start ()
  {
    source = GetComponent<AudioSource> ();
  }

  void Update ()
  {
	
  }

  public void playAudioClip (AudioClip clip, float delay = 0, float pitch = 1, float volume = 1)
  {
    float _soundVolume = Globals.Instance.gameController.soundsVolume;


		if (_soundVolume == 0)
		return;

		source.clip = clip;
		source.pitch = pitch;
		source.volume = volume;
		source.PlayDelayed(delay);
		// The copy removes itself after the delay plus the clip length, so a 0.5 second delay and
		// a 2 second clip give 2.5 seconds.
		Invoke ("selfDestroy", delay + clip.length);

	}

	void selfDestroy()
	{
		Destroy(gameObject);
	}

  public static bool playAudioOn (string clipName, GameObject on, Vector3 pos = default(Vector3), float delay = 0, float pitch = 1, float volume = 1, float TwoD3D = 0)
  {

		// If the resource cannot be found the result is null, and the call returns false.
		AudioClip clip = Resources.Load(clipName, typeof(AudioClip)) as AudioClip;

		if (clip == null)
			return false;

		return playAudioClipOn (clip, on, pos, delay, pitch, volume, TwoD3D);
	}

  public static bool playAudioClipOn (AudioClip clip, GameObject on, Vector3 pos, float delay = 0, float pitch = 1, float volume = 1, float TwoD3D = 0, float distance = 100)
  {

    float _soundVolume = Globals.Instance.gameController.soundsVolume;
    if (_soundVolume == 0)
      return false;
  
    GameObject prefab = Resources.Load ("Prefabs/NNAudio") as GameObject;
    NNAudio m_NNAudio = Instantiate (prefab).GetComponent<NNAudio> ();


    if (m_NNAudio == null)
      return false;

    m_NNAudio.transform.parent = on.transform;
    m_NNAudio.transform.localPosition = pos;
    m_NNAudio.name = clip.name;

    m_NNAudio.source.spatialBlend = TwoD3D;
    m_NNAudio.source.maxDistance = distance;
    // The source's volume is set to the global sound volume.
    m_NNAudio.playAudioClip (clip, delay, pitch, _soundVolume);
    return true;

	}
}
