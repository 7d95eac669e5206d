using UnityEngine;

/// <summary>
/// Sets the text on a child object named "TextMesh" at start.
/// </summary>
public class TextButton : MonoBehaviour {

	private TextMesh tm;
	public string text = string.Empty;

	// Use this for initialization
	void Start () {
		// Throws if there is no child with that name or it has no TextMesh.
		tm = transform.FindChild ("TextMesh").GetComponent<TextMesh>();
		setText (text);
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void setText(string totext) {
		tm.text = totext;
	}
}
