/*
 * Gives a sprite object button behaviour: a press swaps to spriteDown, turns it black and fires
 * the Button's onClick at once, not on release; a release restores the colour read in Start and
 * spriteUp.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIButton : MonoBehaviour {

    public Button button;
    public Sprite spriteUp;
	public Sprite spriteDown;
	private SpriteRenderer spriteRenderer;
    Color defaultColor;

    // Use this for initialization
	void Start () {
        button = GetComponent<Button>();
		spriteRenderer = GetComponent<SpriteRenderer>();
        defaultColor = spriteRenderer.color;
	}

    void Update() {

    }

    void OnMouseDown() {
        if (spriteDown!=null) {spriteRenderer.sprite = spriteDown;}
        if (button != null) { button.onClick.Invoke(); }
        spriteRenderer.color = Color.black;
    }

	void OnMouseUp() {
        spriteRenderer.color = defaultColor;
        if (spriteUp!=null) {spriteRenderer.sprite = spriteUp;}
	}
}
