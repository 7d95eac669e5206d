/*
 * Confirms spending one heart to replay. agree does nothing when no hearts are left. Otherwise it
 * saves the decrement, disables the button, calls yesDelegate once and clears it, then hides and
 * blocks touches.
 */
using UnityEngine;
using UnityEngine.UI;
 
public class ReplayForLifePopup : Popup {
	[SerializeField]
	private Button replayButton;
	public YesDelegate yesDelegate;

	public Text title;
	public Text description;
	public Text heartsNum;

	protected override void StartPopup() {
		base.StartPopup();
		title.text = Localization.Localize("Sure");
		description.text = Localization.Localize("LifeWillBeLost");
		heartsNum.text = Globals.Instance.gameController.userProfile.data.heartsNum.ToString();
	}

	public void agree() {
		if (Globals.Instance.gameController.userProfile.data.heartsNum<=0) {
			return;
		}
		Globals.Instance.gameController.userProfile.heartsNumDecrease();
		Globals.Instance.gameController.userProfile.Save();
		replayButton.enabled = false;
		if (yesDelegate!=null) {
			yesDelegate();
		}
		yesDelegate = null;
		disappear(0.1f);
		setTouchable(false);
	}
}
