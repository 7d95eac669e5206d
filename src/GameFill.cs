/*
 * Drives a full-screen fill whose level and color are eased every frame. Callers set a target
 * percent and color. Update moves value and currentColor toward them and writes the color to this
 * object's material instance. When value passes 0.5, a coroutine starts that flips a brightness
 * multiplier every two seconds. Start computes the camera-sized scale at this object's depth.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class GameFill : MonoBehaviour {
	public Camera currentCamera;

	[SerializeField]
	FieldGenerator field;

	Vector3 UpRight;
	Vector3 DownLeft;

	Vector3 maxScaleVector = Vector3.one;
	Vector3 scaleVector = Vector3.one;

	float targetValue;
	float value;
	public bool freeSmooth = false;

	private Material material;

	private Color targetColor = Color.black;
	private Color currentColor = Color.black;

	public float alpha = 0;


	private bool _blinking;
	private int smooth = 25;
	private float mult = 1f;

	public void setPercent(float value){
		targetValue = value;
	}

	public void setPercentInstantly(float _value){
		setPercent(_value);
		value = targetValue;
	}

	// Use this for initialization
	void Start () {
		UpRight= currentCamera.ViewportToWorldPoint (new Vector3 (1, 1, transform.localPosition.z));
		DownLeft= currentCamera.ViewportToWorldPoint (new Vector3 (0, 0, transform.localPosition.z));

		// Width and height of the visible area at this depth; z is dropped by the Vector2 cast.
		maxScaleVector =(Vector3) new Vector2( UpRight.x- DownLeft.x, UpRight.y- DownLeft.y);

		material = GetComponent<Renderer>().material;
		Debug.Log ("material "+material);
	}

	// Update is called once per frame
	void Update () {
		// With freeSmooth, the divisor grows with value. At value 0.5, sm is 6, so each frame
		// covers 1/6 of the remaining gap.
		float sm = freeSmooth ? value * 10f +1f: 10;

		// value*10+1 equals zero at value -0.1, so this keeps the division below defined.
		if (sm == 0) {
			sm = 10;
		}

		value = value + (targetValue - value)/ sm;

		blinking = value > 0.5f;

		// RGB eases at a third of the alpha's rate, toward targetColor scaled by the blink
		// multiplier.
		currentColor = currentColor + new Color((targetColor.r * mult - currentColor.r)/sm/3f, (targetColor.g * mult  - currentColor.g)/sm/3f, (targetColor.b * mult - currentColor.b)/sm/3f, (alpha - currentColor.a)/sm);

		material.color = currentColor;
	}

	public bool blinking{
		get{
			return _blinking;
		}
		set{
			if (value && !_blinking) {
				// The name-based start is needed so that StopCoroutine("blink") can find and halt
				// it.
				StartCoroutine("blink");
			}
	
			if (!value && _blinking) {
				StopCoroutine("blink");
				mult = 1;
			}
			_blinking = value;
		}
	}

	/// <summary>
	/// mult alternates between 1 and 1.5. Each run starts a fresh copy of itself after two seconds
	/// instead of looping.
	/// </summary>
	IEnumerator blink () {

		mult = 2.5f - mult;
		yield return new WaitForSeconds(2);

		StartCoroutine("blink");

	}

	public void setColor(Color _color){
		targetColor = _color;
	}

	public Color color{
		get{
			return currentColor;
		}
		set{
			// Sets the color at once, but Update keeps easing from this value toward targetColor.
			// It needs material, which is set in Start.
			currentColor = value;
			material.color = currentColor;
		}
	}




}
