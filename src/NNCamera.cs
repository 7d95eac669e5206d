/*
 * Wraps an orthographic camera whose size is defaultSize divided by a scale factor. Setting
 * scaleFactor applies the size at once, while scaleTo tweens it with iTween. iTween calls
 * onScaleUpdated by message name at each step.
 */
using UnityEngine;

public class NNCamera : MonoBehaviour
{

  private float scale;

  public float defaultSize = 667;
  public Camera currentCamera;

  void Start ()
  {
    // The camera's scene size replaces the inspector default, so later scale factors divide the
    // scene size.
    defaultSize = currentCamera.orthographicSize;
    gameObject.transform.localPosition = new Vector3 (0, 0, -200);
  }

  public float scaleFactor
  {
    get
    { 
      return scale;
    }
    set
    {
      scale = value;
      currentCamera.orthographicSize = defaultSize/scale;
    }
  }

  void Update ()
  {
	
  }

  public void scaleTo (float to, float delay = 0, float time = -1)
  {
    // Stopping earlier tweens on this object keeps two scalings from fighting over the size.
    iTween.Stop (gameObject);

		if (time == 0) {
			onScaleUpdated( defaultSize/to);
			}

		// A negative time, the default, means the global default animation time.
		if (time < 0)
			time = Globals.Instance.defaultAnimationTime;

		Debug.Log("scale camera " + GetComponent<Camera>() + " to " + to + " current size = " + currentCamera.orthographicSize + " target size " + defaultSize/to + " scale Factor = " + scaleFactor);

		iTween.ValueTo (gameObject, iTween.Hash (
      "from", currentCamera.orthographicSize,
      "to", (defaultSize)/to, 
      "delay", delay, 
      "time", time,
      "onstart", "onScaleStarted",
      "onstarttarget", gameObject,
      "onupdate", "onScaleUpdated",
      "onupdatetarget", gameObject,
      "oncomplete", "onScaleCompleted",
      "oncompletetarget", gameObject,
      "easetype", iTween.EaseType.easeOutSine
      ));
  }

  void onScaleStarted ()
  {
    
  }

  void onScaleUpdated (float value)
  {
    // The tweened value is the size itself, so the final size is defaultSize/to. With to=2 that
    // is 333.5.
    currentCamera.orthographicSize = value;
  }

  void onScaleCompleted ()
  {

  }
}
