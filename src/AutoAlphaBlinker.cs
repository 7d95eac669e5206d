/*
 * Flickers the alpha of an Image and/or a SpriteRenderer on this object as a random walk, clamped
 * to minmax and reapplied every frame with white RGB, so any tint set elsewhere is overwritten.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoAlphaBlinker : MonoBehaviour {

    private Image image;
    private SpriteRenderer sprite;
    private float delta = 0;
    public Vector2 minmax = new Vector2(0f, 1f);
    private float alpha = 0.5f;

	// Use this for initialization
	void Start () {
        image = GetComponent<Image>();
        sprite = GetComponent<SpriteRenderer>();
	}
	
	// Update is called once per frame
	void Update () {
        delta = Utils.randomSpread(0.05f);
        alpha += delta;
        // The walk stays inside the range, so with the default minmax a value that would reach
        // 1.02 is held at 1.
        if (alpha < minmax.x) { alpha = minmax.x; }
        if (alpha > minmax.y) { alpha = minmax.y; }
        Color color = new Color(1, 1, 1, alpha);
        if (image != null) {
            image.color = color;
        }
        if (sprite != null) {
            sprite.color = color;
        }
	}
}
