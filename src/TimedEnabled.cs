/*
 * Turns on this object's SpriteRenderer delay seconds after Start.
 */
using UnityEngine;

public class TimedEnabled : MonoBehaviour {

	public float delay;

	// Use this for initialization
	void Start () {
		Invoke("DelayedStart",delay);
	}

	void DelayedStart(){
		GetComponent<SpriteRenderer>().enabled =true;
	}
}
