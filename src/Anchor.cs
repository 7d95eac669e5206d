using UnityEngine;

public class Anchor : MonoBehaviour {

	/// <summary>
	/// Copies the anchor's local position every frame; both objects should have parents in the same
	/// space.
	/// </summary>
	public Transform anchor;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		transform.localPosition = anchor.localPosition;
	}
}
