/*
 * Sends an object sideways across the screen once the legend's target height comes within 600
 * units of the object's starting height. The ready flag re-arms the flight only after the target
 * has moved out of that range. The triggered flag blocks a new flight while one is still running.
 */
using UnityEngine;

public class Bat : MonoBehaviour {

	Vector3 defaultPosition;
	Vector3 defaultLocalPosition;
	float sign;
    LegendScene legendScene;
    float rnd;
    bool triggered;
    float value;
	// Use this for initialization
	void Start () {
		defaultPosition = transform.position;
		defaultLocalPosition = transform.localPosition;

        legendScene = Globals.Instance.scenesSwitcher.legendScene;

        // Random per-object offset, used both as the start delay and as extra duration, so bats
        // that trigger together fly at staggered times.
        rnd = Random.Range(0.01f, 0.4f);
	}

    bool ready = true;

    // Update is called once per frame
    void Update()
    {
        float legendDelta = Globals.Instance.gameController.legendTargetY - defaultPosition.y;
        // The distance is measured from the world height stored in Start, not from the current
        // position.
        if (Mathf.Abs(legendDelta) < 600)
        {
            if (ready)
            {
                trigger();
            }
        }
        else
        { 
            ready = true;
        }
    }

    void trigger() {
        if (triggered) {
            return;
        }
        // Both flags are set before the tween starts. triggered blocks re-entry until the flight
        // completes, and ready stays false until the target leaves the 600-unit range.
        triggered = true;
        ready = false;
        // Example with rnd = 0.2: the tween waits 0.2 s, then runs 0.7 s.
        iTween.ValueTo(gameObject,
        iTween.Hash("from", 0, "to", 1, "time", 0.5f + rnd, "delay", rnd,
            "onupdate", "onValueUpdated", "onupdatetarget", gameObject,
            "oncomplete", "onValueCompleted", "oncompletetarget", gameObject,
        "easetype", iTween.EaseType.easeInOutSine));

        if (name == "bat")
        {
            NNAudio.playAudioOn("Audio/SFX/Events/Bats", gameObject);
        }

    }

    void onValueUpdated(float value) {        
        // Offset grows to three screen widths to the left at value 1. Each flight restarts from
        // the stored local position because the tween starts at 0.
        transform.localPosition = defaultLocalPosition + Vector3.left * value * Screen.width * 3;

    }

    void onValueCompleted() { 
        // Only triggered is cleared here, so a new flight needs both completion and a fresh re-arm
        // from Update.
        triggered = false;
    }

}
