/*
 * Rating popup whose single button depends on the star count. With no stars it just closes. With
 * four or more it opens the store rating page. Otherwise it opens a support email, and after
 * either of those it saves the rated flag and closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateUsPopup : Popup {
	public Button button;
	public Text rateText;
	public RateStars rateStars;

	bool rateEnabled;
	bool closing = true;

	public static string selfId = "com.renranix.NextNumbers2";

	protected override void StartPopup() {
		base.StartPopup();
		appear();
		rateStars.ratingChangedDelegate = ratingChanged;
		ratingChanged(0);
	}

	public void Rate() {
		if (closing) {
			close();
			return;
		}
		if (rateEnabled) {
			Sharing.OpenRateApp(selfId);
		} else {
			Sharing.Instance.ShareEmail(HtmlProvider.GetSupportMailBody(), null, "Support", "support@renranix.com");
		}
		Globals.Instance.gameController.userProfile.data.rated = true;
		Globals.Instance.gameController.userProfile.Save();
		close();
	}
	void ratingChanged(int newRating) {
		if (newRating>=4) {
			rateText.text = Localization.Localize("HELP_RATE");
			rateEnabled = true;
		} else {
			rateText.text = Localization.Localize("HELP_FEEDBACK");
			rateEnabled = false;
		}

		// Runs after the rating check, so its Close label overrides the feedback text.
		if (newRating <= 0) {
			rateText.text = Localization.Localize("Close");
			closing = true;
		} else
		{
			closing = false;
		}
	}
}
