/*
 * Localized wrong/try-again popup that closes on a background tap.
 */
using UnityEngine;
using UnityEngine.UI;

public class WrongPopup : PopupWithTitleAndText {

	protected override void StartPopup() {
		base.StartPopup();
		title.text = Localization.Localize("Wrong");
		description.text = Localization.Localize("TryAgain");
		bgClosing = true;
		setTouchable(true);
	}
}
