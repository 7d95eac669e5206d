/*
 * Star rating row. Down, up and drag turn the pointer's horizontal offset from this object into a
 * star count and enable that many leading stars. Changes are reported to ratingChangedDelegate.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class RateStars : MonoBehaviour {

	public RateStar[] rateStars = new RateStar[5];
	float starWidth = 64;
	float gap = 8;
	public int starsNum;

	public RatingChenged ratingChangedDelegate;

	// Use this for initialization
	void Start () {
		updateStars(0);
	}
	

	// Update is called once per frame
	void Update () {
	
	}

	public float mouseX {
		get {
			Vector3 screenPosition = Globals.Instance.cameras.uiCamera.currentCamera.WorldToScreenPoint(transform.position);
			return Input.mousePosition.x - screenPosition.x;
		}
	}

	public void down() {
		updateStars();
	}
	public void up() {
		updateStars();
	}
	public void drag() {
		updateStars();
	}
	void updateStars() {
		// Each slot is 72 units, scaled by the UI canvas factor. An offset of 150 at scale 1 gives
		// floor(2.08) + 1 = 3 stars.
		int newStarsNum = (int)(Mathf.Floor(mouseX/(starWidth+gap)/Globals.Instance.scenesSwitcher.sharedUICanvas.scaleFactor))+1;
		updateStars(newStarsNum);
	}
	void updateStars(int predictedStars) {
		// Stars and the delegate update only when the count changes.
		if (predictedStars != starsNum) {
			starsNum = predictedStars;

			for (int i = 0; i < rateStars.Length; i++) {
				var star = rateStars[i];
				star.enabled = i<starsNum;
			}

			if (ratingChangedDelegate!=null) {
				ratingChangedDelegate(starsNum);
			}
		}
	}
}
