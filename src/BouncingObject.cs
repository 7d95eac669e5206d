/*
 * Moves the object by a constant per-frame step with a random start direction, flipping an axis
 * whenever its local position leaves a 5 by 10 box.
 */
using UnityEngine;

public class BouncingObject : MonoBehaviour {

    private Vector2 bounds;
    private Vector3 move = new Vector3(0.02f, 0.02f, 0);

	// Use this for initialization
	void Start () {
        move = new Vector3(Utils.randomSpread(0.05f), Utils.randomSpread(0.05f), 0);
        bounds = new Vector2(5f, 10f);
    }
	
	// Update is called once per frame
	void Update () {
        // Past the edge, the flip alone brings the object back on the next frame.
        if (Mathf.Abs(transform.localPosition.x) > bounds.x / 2) { move.x *= -1; }
        if (Mathf.Abs(transform.localPosition.y) > bounds.y / 2) { move.y *= -1; }
		transform.localPosition += move;
	}
}
