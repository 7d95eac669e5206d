/*
 * Holds the four scene cameras and the shared canvas, and at startup gives every camera one scale
 * factor based on the screen's aspect. It can move the UI and post-effect cameras to the local
 * position of any chosen camera. It also builds popups on the shared canvas.
 */
using UnityEngine;
using System;

public class Cameras : MonoBehaviour
{
  public NNCamera legendCamera;
  public NNCamera gameplayCamera;
  public NNCamera postEfffectCamera;
  public NNCamera uiCamera;

  public Canvas sharedCanvas;

  public float scaleFactor
  {
    get
    {

      float resAspect = (float)Screen.height/Screen.width;
      // This is the ratio of 16:9 to the screen's height/width ratio, rounded to three decimals. A
      // 1080x1920 portrait screen gives 1, and a 1080x2340 one gives 0.821.
      float size = 16f/9f / resAspect;

      return (float) Math.Round (size * 1000)/1000;
    }
  }

	void Start ()
	{
		Utils.PrintPixelScale ();
        Globals.Instance.cameras = this;

        float s = scaleFactor;
        gameplayCamera.scaleFactor = legendCamera.scaleFactor = uiCamera.scaleFactor = postEfffectCamera.scaleFactor = s;
	}

  void Update ()
  {
	
  }

  public void resetCameras ()
  {
    legendCamera.transform.localPosition = new Vector3 (0, 0, -200);
    syncCamerasFrom (legendCamera.GetComponent<Camera> ());
  }

  public void resetUI ()
  {
    uiCamera.transform.localPosition = new Vector3 (0, 0, -200);
  }

  public void syncCamerasFrom (Camera cam)
  {
    Transform t = postEfffectCamera.transform;
    Vector3 lp = cam.transform.localPosition;

    uiCamera.transform.localPosition = lp;
    t.localPosition = lp;
  }

  public Popup addSharedPopup (string prefabName)
  {
    // Popups are loaded by prefab name from Resources/Prefabs/Popups and renamed to that name.
    GameObject go = Instantiate(Resources.Load<GameObject> ("Prefabs/Popups/" + prefabName));
    var popupRect = go.GetComponent<RectTransform>();

    go.transform.SetParent (Globals.Instance.cameras.sharedCanvas.transform);
    go.name = prefabName;
    popupRect.anchoredPosition = Vector2.zero;
    popupRect.offsetMax = popupRect.offsetMin = Vector2.zero;
    popupRect.localScale = Vector3.one;

    var p = go.GetComponent<Popup>();

    // Each new popup starts its appear animation at once, before it is handed back.
    p.appear(0, 1);

    return p;
  }
    
}
