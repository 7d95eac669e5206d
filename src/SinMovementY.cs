using UnityEngine;

public class SinMovementY : MonoBehaviour {

	Vector3 defaultPosition;
	
	public float strenght = 10;
	public float multi = 5;

	float t;
	// Use this for initialization
	void Start () {
		defaultPosition = transform.localPosition;

		// A random whole-second start from 0-9 keeps copies out of phase.
		t = UnityEngine.Random.Range (0, 10);
	}
	
	// Update is called once per frame
	void Update () {
		t += Time.deltaTime;

		float sin = Mathf.Sin (t * multi);
		// The offset is ±strenght along the parent-space y axis.
		transform.localPosition = defaultPosition + (sin * strenght * Vector3.up);
	}
}
