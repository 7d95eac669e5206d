/*
 * Base for scenes that fade in and out through one tweened value, appearedPercent. appear
 * activates the object and tweens toward 1, calling the appearing hooks by name; disappear tweens
 * toward 0 and deactivates the object when done. Subclasses override these virtual hooks, and
 * SingleStart must run before anything uses ss.
 */
using UnityEngine;

public class UIScene : MonoBehaviour {

	public BoxCollider2D[] colliders;
    public bool persistent;
	protected ScenesSwitcher ss;
	
    protected float appearedPercent;

    public float appearingTime = 0.4f;

    public virtual void SingleStart() {
		ss = Globals.Instance.scenesSwitcher;
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void fadeFromTo(float from, float to, float time, float delay, string started, string updated, string completed) {

        if (time<0) {time = Globals.Instance.defaultAnimationTime;}
        // A target equal to the current value is dropped before any tween starts, so a fully shown
        // scene is not faded again.
        if (to == appearedPercent) {return;}
        iTween.Stop(gameObject);
		// ignoretimescale keeps fades running while Time.timeScale is 0.
		iTween.ValueTo (gameObject, iTween.Hash(
			"from", from, 
			"to", to,
			"delay", delay,
			"time", time,
			"onstart", started,
			"onstarttarget", gameObject,
			"onupdate", updated,
			"onupdatetarget", gameObject,
			"oncomplete", completed,
			"oncompletetarget", gameObject,
			"easetype", iTween.EaseType.easeInOutQuad,
            "ignoretimescale", true
		));
	}

    public virtual void appear(float delay=0, float time=-1) {
		// Defaults differ: appear() waits 0 and lasts appearingTime (0.4 by default), while
		// disappear() lasts the global defaultAnimationTime.
		if (delay<0) { delay = Globals.Instance.defaultAnimationTime; }
        if (time<0) {time = appearingTime;}
        // The object is activated first because the tween runs on it and a disappear may have left
        // it inactive.
        gameObject.SetActive(true);
		// Colliders stay off until appearingCompleted, so taps do not register while the scene
		// fades in; a scene already fully shown does not fade again and keeps them on.
		enableColliders (appearedPercent == 1);
        iTween.Stop(gameObject);
        fadeFromTo (appearedPercent, 1, time, delay, "appearingStarted", "appearingUpdated", "appearingCompleted");
        setAlphaForAllObjects(0f);
	}

    public virtual void appearingStarted() {
        setAlphaForAllObjects(1f);
    }

    public virtual void appearingUpdated(float value) {
        // Both update hooks store the value, so reversing mid-fade starts from the current level.
        appearedPercent = value;
    }

    public virtual void appearingCompleted() {
		enableColliders (true);
	}

    public virtual void disappear(float delay=0, float time=-1) {
        if (time<0) {time = Globals.Instance.defaultAnimationTime;}
        iTween.Stop(gameObject);
		fadeFromTo (appearedPercent, 0, time, delay, "disappearingStarted", "disappearingUpdated", "disappearingCompleted");
	}

    public virtual void disappearingStarted() {
    }

    public virtual void disappearingUpdated(float value) {
        appearedPercent = value;
    }

    public virtual void disappearingCompleted() {
        // Deactivation happens only when the fade ends; the next appear reactivates the object.
        gameObject.SetActive(false);
	}
    
	public virtual void enableColliders(bool toEnable) {
		foreach (BoxCollider2D coll in colliders) {
			coll.enabled = toEnable; 
		}
	}

	public void setAlphaForAllObjects(float value) {

	}
}
