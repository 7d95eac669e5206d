/*
 * Moves, scales and rotates a decor object each frame according to how far the legend camera is
 * from the object's reference height. Start stores the object's default transform and then calls
 * Update once, so the offsets apply before the first frame is drawn.
 */
using UnityEngine;

public class DecorMovable : MonoBehaviour {

	public Vector2 movementVector = new Vector2(1, 0);
	public Vector2 scalingVector = new Vector2(1, 1);
	public float xstrength = 1;
	public float rotationSrt = 0;
	Vector3 defaultPosition;
	Vector3 defaultLocalPosition;
	Vector3 defaultScale;
	Quaternion defaultRotation;
	Vector3 defaultEuler;
	float signX;
	float delta;
	Camera legendCamera;
	float smooth;
	// Use this for initialization
	void Start () {
        legendCamera = Globals.Instance.scenesSwitcher.legendScene.legendCamera.GetComponent<Camera>();
		// Reference height is 586 units below the object's starting world position; delta in
		// Update is measured from this point.
		defaultPosition = transform.position - Vector3.up * 586;
		defaultLocalPosition = transform.localPosition;
		defaultScale = transform.localScale;
		defaultRotation = transform.localRotation;
		defaultEuler = defaultRotation.eulerAngles;
		// Horizontal factor relative to half the screen width: an object at x = Screen.width/2
		// gets 1, and one at x = 0 gets 0.
		signX = defaultPosition.x / (Screen.width / 2f);
		Update();
	}
	
	// Update is called once per frame
	void Update () {



		delta = legendCamera.transform.localPosition.y - defaultPosition.y;

		// Eases smooth a fiftieth of the way toward delta/1000 each frame; with delta = 1000 it
		// goes from 0 to 0.02 after one frame.
		smooth = smooth + (delta / 1000 - smooth) / 50;
		if (movementVector != Vector2.zero) {
			float deltaX = signX * movementVector.x * delta / 25 + xstrength * signX;
			transform.localPosition = defaultLocalPosition + new Vector3(deltaX * smooth, delta * movementVector.y, 0);
		}

		if (scalingVector != Vector2.zero) {
			// Scale offset is capped at ±0.3 times scalingVector: delta = 5000 gives 0.5, which
			// clamps to 0.3.
			transform.localScale = defaultScale + (Vector3)scalingVector * Mathf.Clamp(delta / 10000, -0.3f, 0.3f);
		}

		if (rotationSrt != 0) {
			// Adds delta * rotationSrt / 10 degrees to the stored z angle; delta = 100 with
			// rotationSrt = 1 adds 10 degrees.
			transform.localRotation = Quaternion.Euler(defaultEuler.x, defaultEuler.y, defaultEuler.z + delta * rotationSrt / 10);
		}


	}
}
