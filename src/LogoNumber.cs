using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Replays the Idle animation at random intervals, and each time shows a random digit. Half the
/// time it also mirrors its anchored x position across zero.
/// </summary>
public class LogoNumber : MonoBehaviour {

	public Text numText;
	Animator animator;

	public string text
	{
		set{ numText.text = value;}
	}

	public Vector2 minMaxTimeout = new Vector2(1, 2);

	RectTransform rect;

	// Use this for initialization
	void Start () {
		animator = GetComponent<Animator> ();
		rect = GetComponent<RectTransform> ();
		// The first play comes sooner, after a fifth of the usual random wait.
		Invoke ("Play", Random.Range (minMaxTimeout.x, minMaxTimeout.y) / 5);
	}
	
	void Play()
	{
		animator.Play ("Idle");
		text = Random.Range (0, 10).ToString();

		if (Random.Range (0f, 1f) < 0.5f)
			rect.anchoredPosition = new Vector2(rect.anchoredPosition.x * -1 , rect.anchoredPosition.y);

		Invoke ("Play", Random.Range (minMaxTimeout.x, minMaxTimeout.y));
	}


	// Update is called once per frame
	void Update () {
	
	}
}
