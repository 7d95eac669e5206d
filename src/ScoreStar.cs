using UnityEngine;
using UnityEngine.UI;

public class ScoreStar : MonoBehaviour {

	[SerializeField]Image bg;
	[SerializeField]Image star;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void setOn(bool on)
	{
		// Only the star image is toggled; the background stays visible.
		star.gameObject.SetActive(on);
	}

	public void show()
	{
		GetComponent<Animator>().Play("IN");
	}

	public void fill()
	{
		GetComponent<Animator>().Play("Fill");
	}
}
