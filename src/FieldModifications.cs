using UnityEngine;

/// <summary>
/// Holds references to the scene and field only; it has no behaviour of its own.
/// </summary>
public class FieldModifications : MonoBehaviour {
	public GameplayScene scene;
	public FieldGenerator field;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
