/*
 * Holds the star renderers; MapPoint shows the first N for N stars.
 */
using UnityEngine;

public class MapPointRibbon : MonoBehaviour
{
	public SpriteRenderer[] stars = new SpriteRenderer[3];

	void Start ()
	{
	
	}

	void Update ()
	{
	
	}
}
