/*
 * Hides every sprite renderer, image and animator under this object whenever it is enabled. After
 * delay it shows them again, plays the optional clip, and turns the object to a random angle
 * within rotationRange.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartPrefabDelay : MonoBehaviour {

	public float delay;

	public AudioClip clip;

	public Color color = Color.white;

	public Vector2 rotationRange = new Vector2(0, 0);
	// Use this for initialization
	void Start () {
	
		// The tint is applied once, at start, to sprites and images.
		setColor (color);
		OnEnable ();
	}


	void OnEnable()
	{

		// Start calls this again after the first OnEnable, so only one show stays scheduled.
		CancelInvoke ("startManually");
		Invoke ("startManually", delay);
		enable = false;
	}

	void OnDisable()
	{
		enable = false;
	}

	public bool enable
	{
		set{
			foreach (var i in GetComponentsInChildren<SpriteRenderer>())
				i.enabled = value;
			foreach (var i in GetComponentsInChildren<Image>())
				i.enabled = value;
			foreach (var i in GetComponentsInChildren<Animator>())
				i.enabled = value;
		}
	}

	void setColor(Color color)
	{
		foreach (var i in GetComponentsInChildren<SpriteRenderer>())
			i.color = color;
		
		foreach (var i in GetComponentsInChildren<Image>())
			i.color = color;
	}

	void startManually()
	{
		enable = true;

		if (clip != null)
		{
			NNAudio.playAudioClipOn (clip, gameObject, Vector3.zero, 0 ,1 , 1, 0f, 1);
		}


		transform.localRotation = Quaternion.Euler (new Vector3 (0, 0, Random.Range (rotationRange.x, rotationRange.y)));
	}

	public float rotation
	{
		// Setting rotation makes both ends of the range the same, so the next show uses exactly
		// that angle.
		set{rotationRange = new Vector2(value, value);}
	}

	// Update is called once per frame
	void Update () {
	
	}
}
