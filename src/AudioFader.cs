/*
 * Fades an attached AudioSource through its base class's appear animation, scaling the animated
 * value by the game's music volume, and tweens pitch over 0.2 seconds with iTween.
 */
using UnityEngine;

public class AudioFader : AppearingDisappearingObject {
	private AudioSource _source;

	public AudioSource source {
		get {
			return _source;
		}
	}

	void Start () {
		defaultTransitionIn = iTween.EaseType.easeInSine;
		animationTime = 2;
		_source = GetComponent <AudioSource>();
		
	}
	
	void Update () {
		
	}

	public override void appear (float delay = 0, float to = 1) {
		// Seeds the animated value with the current volume, so the fade starts from the present
		// volume.
		appearing = _source.volume;
		base.appear(delay, to);

	}

	public override void onAppearingUpdated (float value) {
		base.onAppearingUpdated (value);
		source.volume = value * Globals.Instance.gameController.musicVolume;
	}

	public void pitch (float value, float delay = 0) {
		iTween.ValueTo(gameObject,iTween.Hash("from", _source.pitch, "to", value, "delay", delay, "time",0.2f,
		                                      "onupdate","onPitchUpdated", "onupdatetarget",gameObject,"easetype",defaultTransitionIn));
	}

	void onPitchUpdated(float value){
		_source.pitch = value;
	}
}
