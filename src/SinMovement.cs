/*
 * Oscillates position, z rotation and x/y scale around the values captured at start, all from one
 * sine of t times multi. Each effect runs only when its setting is not zero.
 */
using UnityEngine;
using System;

public class SinMovement : MonoBehaviour {

	Vector3 defaultPosition;

	public float strenght = 10;
	public float multi = 5;
	public Vector2 movement = new Vector2 (0, 1);

	public float rotationDelta;
	public bool rotationSin;

	public Vector2 scalingDelta = Vector2.zero;

	public float t = -1;

	Vector3 defaultScale;

	float defaultRotationZ;



	// Use this for initialization
	void Start () {
		defaultScale = transform.localScale;
		defaultPosition = transform.localPosition;
		defaultRotationZ =  transform.localRotation.eulerAngles.z;

		// A value of -1 means no phase was set. Random.Range with int arguments then picks a
		// whole-number phase from 0 to 19, so copies move out of step.
		if (t == -1)
			t = UnityEngine.Random.Range (0, 20);
	}
	
	// Update is called once per frame
	void Update () {
	
	

		t += Time.deltaTime;
	
		float sin = Mathf.Sin (t * multi);

		if (!movement.Equals (Vector2.zero)) 
		{
			transform.localPosition = defaultPosition + (sin * strenght * new Vector3 (movement.x, movement.y, 0));
		}


		if (rotationDelta != 0)
		{
			var q = transform.localRotation;

			Vector3 euler = q.eulerAngles;

			// With rotationSin off, the rotation is a fixed offset of rotationDelta instead of a
			// swing.
			if (rotationSin)
			{
				euler.z = defaultRotationZ + Mathf.Sin(t*multi) * rotationDelta;
            }
			else
			{
				euler.z = defaultRotationZ + rotationDelta;
            }

			transform.localRotation = Quaternion.Euler(euler);
		}

		
	 	if( !scalingDelta.Equals(Vector2.zero) )
			transform.localScale = new Vector3 (defaultScale.x + scalingDelta.x *sin, defaultScale.y  + scalingDelta.y * sin, defaultScale.z);
	}
}
