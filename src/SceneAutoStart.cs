using UnityEngine;

public class SceneAutoStart : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Makes a scene placed directly in a level appear immediately, without going through
		// ScenesSwitcher.
		GetComponent<UIScene>().appear(0,-1);	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
