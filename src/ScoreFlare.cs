/*
 * Places a flare at its anchor's position, spins it steadily and ties its alpha to the appearing
 * value. show enables it and plays the "In" animation after a delay.
 */
using UnityEngine;

public class ScoreFlare : AppearingDisappearingObject {

	[SerializeField]
	private UnityEngine.UI.Image flare;
	[SerializeField]
	private RectTransform selfRect;
	[SerializeField]
	private RectTransform anchorRect;

	// Use this for initialization
	void Start () {
		selfRect.anchoredPosition = anchorRect.anchoredPosition;
	}
	
	// Update is called once per frame
	void Update () {
		selfRect.Rotate(Vector3.back);
		// Overwrites the Rotate above, so the angle comes only from time: 10 degrees per second.
		selfRect.localRotation = Quaternion.Euler(new Vector3(0,0,Time.time*10));
	}

	public void show(float delay){
		gameObject.SetActive(true);
		Invoke("activate", delay);
	}

	void activate(){
		Animator anim = GetComponent<Animator>();
		anim.Play("In");
	}

	public override void onAppearingUpdated (float value){
		base.onAppearingUpdated(value);
		flare.color = new Color(1,1,1,value);
	}
}
