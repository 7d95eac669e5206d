/*
 * Offsets the object's position along positioning, and optionally its scale, by a damped sine,
 * amp·sin(2π·freq·t)/e^(decay·t). The wave starts inPoint seconds after start, or after refresh is
 * set.
 */
using UnityEngine;

public class Decay : MonoBehaviour {

	public Vector2 positioning  = Vector2.zero;

	public float freq = 1;
	public float decay = 1;
	public bool scaling;
	public float amp;

	float deltat;

	float time;
	public float inPoint;
	float value;

	Vector3 defaultPosition;

	Vector3 defaultScaling;

	public bool refresh;

	// Use this for initialization
	void Start () {
	
		defaultPosition = transform.localPosition;
		defaultScaling = transform.localScale;
	}
	
	// Update is called once per frame
	void Update () {
	
		if (refresh) {
			refresh = false;
			time = 0;
		}

		deltat = Time.deltaTime;

		time += deltat;



		if (time < inPoint)
		{
            return;
		}

		var dt = time - inPoint;
		// With amp 1, freq 1 and decay 1, a quarter second in gives 1/e^0.25, about 0.78.
		value = amp * Mathf.Sin (dt * freq * Mathf.PI * 2) / Mathf.Exp (dt * decay);

		if (!positioning.Equals(Vector2.zero))
		{
			transform.localPosition = defaultPosition + (new Vector3(positioning.x, positioning.y , 0) * value);
		}

		if (scaling)
			transform.localScale = defaultScaling + Vector3.one * value;
	}
}
