using UnityEngine;

/// <summary>
/// Points the canvas at the current UI camera at start.
/// </summary>
public class TutorialScript : MonoBehaviour {

    [SerializeField] Canvas canvas;

	// Use this for initialization
	void Start () {
        canvas.worldCamera = Globals.Instance.cameras.uiCamera.currentCamera;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
