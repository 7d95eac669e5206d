using UnityEngine;

public class AnimationPlayRandomTimeout : MonoBehaviour {

	Animator animator;

	public Vector2 minMaxTimeout = new Vector2(1, 2);
	// Use this for initialization
	void Start () {
		animator = GetComponent<Animator> ();
		Invoke ("Play", Random.Range (minMaxTimeout.x, minMaxTimeout.y));
	}
	
	/// <summary>
	/// Replays Idle, then reschedules itself with a new random wait in minMaxTimeout, so it repeats
	/// for the object's lifetime.
	/// </summary>
	void Play()
	{
		animator.Play ("Idle");
		Invoke ("Play", Random.Range (minMaxTimeout.x, minMaxTimeout.y));
	}


	// Update is called once per frame
	void Update () {
	
	}
}
