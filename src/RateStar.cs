/*
 * Rating star whose fill alpha follows the appear animation. Changing enabled resets the scale,
 * then either appears with a punch or disappears.
 */
using UnityEngine;

public class RateStar : AppearingDisappearingObject {

	// Use this for initialization
	void Start () {
		fill = transform.Find("fill").GetComponent<CanvasGroup>();
		// Starts fully shown, which matches _enabled being true.
		appearing = 1;
	}

	CanvasGroup fill;
	bool _enabled = true;

	public bool enabled {
		get {
			return _enabled;
		}
		set {
			// Setting the current value again only stores it, with no animation.
			if (enabled!=value) {
				gameObject.transform.localScale = Vector3.one;
				if (value) {
					appear();
					iTween.PunchScale(gameObject, iTween.Hash("amount", Vector3.one, "time", 0.2f));
				} else {
					disappear();
				}
			}
			_enabled = value;
		}
	}
	public override void onAppearingUpdated(float value) {
		base.onAppearingUpdated (value);
		fill.alpha = value;
	}
	// Update is called once per frame
	void Update () {
	
	}
}
