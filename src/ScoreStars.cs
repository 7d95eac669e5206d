/*
 * Animates the three result stars. Start shows every star one after another from 0.7 s, and
 * setStarsCount fills the first count of them after a delay, each with its flare and a numbered
 * sound. Both sequences are chains of coroutines that restart themselves until their counter
 * reaches the limit. flaresOut later plays the Out animation on the flares that were filled.
 */
using UnityEngine;
using System.Collections;

public class ScoreStars : MonoBehaviour {

	int showed;
	int filled;
	int count;

	public ScoreStar[] stars = new ScoreStar[3];
	public ScoreFlare[] flares = new ScoreFlare[3];
	
	// Use this for initialization
	void Start () {
		showStarsDelayed(0.7f);
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void showStarsDelayed(float delay = 0)
	{
		Invoke("ShowStars", delay);
	}

	void ShowStars()
	{
		StartCoroutine("showStar");
	}

	public void setStarsCount(int _count, float delay = 1)
	{
		count = _count;

		Debug.Log("set stars count "+count);

		Invoke ("FillStars", delay);
	}


	void FillStars()
	{
		if(count > 0)
			StartCoroutine("fillStar");
	}

	IEnumerator showStar()
	{
		yield return new WaitForSeconds (0.05f);

		ScoreStar star = stars[showed];
		star.show();

		showed ++;
		
		if(showed < stars.Length)
			StartCoroutine("showStar");
	}

	IEnumerator fillStar()
	{
		// The wait grows per star: 0.3 s before the first, 0.6 s before the second and 0.9 s
		// before the third.
		yield return new WaitForSeconds (0.3f+filled*0.3f);

		ScoreStar star = stars [filled];
		star.fill ();

		ScoreFlare flare = flares[filled];
		flare.show(0.4f);

		filled ++;

		// filled has already been incremented, so the sounds used are ScoreStar1 to ScoreStar3.
		NNAudio.playAudioOn("Audio/SFX/Events/ScoreStar"+filled, gameObject, Vector3.zero, 0.2f);

		if(filled < count)
			StartCoroutine("fillStar");
		
	}

	public void flaresOut()
	{
		for(int i = 0; i < count; i++)
		{
			ScoreFlare flare = flares[i];
			flare.GetComponent<Animator>().Play("Out");
		}
	}
}
