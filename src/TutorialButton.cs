/*
 * Sprite button on the map that opens the tutorial. A press darkens it; a release, unless the
 * pointer is over UI or the legend scene is not controllable, resets the last level played to 0,
 * shows the tutorial from this button's transform and disables the collider for one second to
 * block repeat taps.
 */
using UnityEngine;

public class TutorialButton : MonoBehaviour {

    private TextMesh text;
    private BoxCollider2D bc2d;
    private SpriteRenderer sr;
	private LegendScene legendScene;

    private Color defaultColor = Color.white;

	// Use this for initialization
	void Start () {
		legendScene = Globals.Instance.scenesSwitcher.legendScene;

        sr = GetComponent<SpriteRenderer>();
        bc2d = GetComponent<BoxCollider2D>();
        text = GetComponentInChildren<TextMesh>();
        
		text.text = Localization.Localize("Tutorial");
	}

	void OnMouseDown() {
        if (Utils.IsPointerOverUIObject()) { return; }
        if (!legendScene.controllable) {return;}
        // The colour is saved only on a press that passes the checks.
        defaultColor = sr.color;
        sr.color = Color.black;
	}

	void OnMouseUp() {
        // Every release restores the color, so the next press never remembers black.
        sr.color = defaultColor;
        if (Utils.IsPointerOverUIObject()) { return; }
        if (!legendScene.controllable) {return;}
        Globals.Instance.gameController.userProfile.data.lastLevelPlayed = 0;
		Globals.Instance.scenesSwitcher.legendScene.showTurorialFromTransform(transform);
        bc2d.enabled = false;
        Invoke("setTouchableTrue", 1);
	}
    void setTouchableTrue() { bc2d.enabled = true; }

	// Update is called once per frame
	void Update () {
	}
}
