/*
 * Freezes the countdown while active. Each frame its delta is added back to the module's timeLeft
 * until the settings-profile duration runs out. Then Remove runs Deactivate, which restores the
 * music pitch and the timer color.
 */
using UnityEngine;

public class BonusTimeFreeze : Bonus {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (activated) {
			float delta = Time.deltaTime;
			activeTime -= delta;
			if (activeTime>0) {
				module.timeLeft += delta;
			} else {
				Remove();
			}
		}
	}
	public override void Activate(int number, int numbers) {
		Debug.Log ("TIME FREEZE ACTIVATE");
		// base.Activate must run before module is used below.
		base.Activate(number, numbers);
		activeTime = Globals.Instance.gameController.settingsProfile.bonusFreezesTimeForSeconds;
		NNAudio.playAudioOn("Audio/SFX/Events/BonusTimeIn", Globals.Instance.scenesSwitcher.gameObject, Vector3.zero, 0.3f);
		Globals.Instance.audio.musicLegend.source.pitch = 0.5f;

		module.gameplayScene.hightLightTimer();
	}
	public override void Deactivate() {
		Debug.Log("<color=yellow> TIME BONUS DEACTIVATED</color>");
		Globals.Instance.audio.musicLegend.source.pitch = 1;
		NNAudio.playAudioOn("Audio/SFX/Events/BonusTimeOut", Globals.Instance.scenesSwitcher.gameObject, Vector3.zero, 0.3f);
		module.gameplayScene.setTimerToDefaultColor();
		base.Deactivate();
	}
}
