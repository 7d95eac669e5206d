/*
 * Fades a game object's 0-to-1 "appearing" value in and out with iTween tweens. appear and
 * disappear each stop any running tween on the object and then start a new one from the current
 * value, so an interrupted fade carries on from where it stopped. Both tweens send each step to
 * onAppearingUpdated. Their completion callbacks then set the value to the exact target, so easing
 * does not leave it slightly off. Subclasses can override the callbacks to react to the fade.
 */
using UnityEngine;

public class AppearingDisappearingObject : MonoBehaviour {
    /// <summary>
    /// Current fade progress: 0 is hidden and 1 is fully shown, with tween values in between. It is
    /// read through the appeared property.
    /// </summary>
    protected float appearing = 0;
    /// <summary>
    /// Target of the latest appear call, kept so onAppearingCompleted can set appearing to it
    /// exactly.
    /// </summary>
    float appearingTo = 1;
    protected float animationTime = 0.3f;
    protected iTween.EaseType defaultTransitionIn = iTween.EaseType.easeInOutCirc;
    protected iTween.EaseType defaultTransitionOut = iTween.EaseType.easeInOutCirc;

    void Start() {

    }

    void Update() {

    }

    public float appeared {
        get { return appearing; }
    }

    public virtual void appear(float delay = 0, float to = 1) {
        // Activation comes first so the tween and its callbacks run on an active object.
        gameObject.SetActive(true);
        appearingTo = to;
        // Stopping the running tween keeps an earlier fade's callbacks from writing over the new
        // one.
        iTween.Stop(gameObject);
        iTween.ValueTo(gameObject,
        iTween.Hash("from", appearing, "to", to,
                    "delay", delay, "time", animationTime,
                    "onstart", "onAppearingStarted", "onstarttarget", gameObject,
                    "onupdate", "onAppearingUpdated", "onupdatetarget", gameObject,
                    "oncomplete", "onAppearingCompleted", "oncompletetarget", gameObject,
                    "easetype", defaultTransitionIn));
    }

    public virtual void onAppearingStarted() {
        return;
    }

    public virtual void onAppearingUpdated(float value) {
        appearing = value;
    }

    public virtual void onAppearingCompleted() {
        appearing = appearingTo;
    }

    public virtual void disappear(float delay = 0) {
        // disappear only brings the value to 0 and leaves the game object active.
        iTween.Stop(gameObject);
        iTween.ValueTo(gameObject,
        iTween.Hash("from", appearing, "to", 0,
                    "delay", delay, "time", animationTime,
                    "onstart", "onDisappearingStarted", "onstarttarget", gameObject,
                    "onupdate", "onAppearingUpdated", "onupdatetarget", gameObject,
                    "oncomplete", "onDisappearingCompleted", "oncompletetarget", gameObject,
                    "easetype", defaultTransitionOut));
    }

    public virtual void onDisappearingStarted() {
        return;
    }

    public virtual void onDisappearingCompleted() {
        appearing = 0;
    }
}
