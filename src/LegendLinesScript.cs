using UnityEngine;
using System.Collections.Generic;

public class LegendLinesScript : MonoBehaviour
{
	private Object linePrefab;

	void Start ()
	{
		// Loaded once per instance; Resources.Load returns null if the prefab path does not exist.
		linePrefab = Resources.Load("Prefabs/Legend/LegendLine");
	}

	void Update ()
	{
	
	}

	public void DrawLinesForMapPoints(List<MapPoint> mapPoints){
	}
}
