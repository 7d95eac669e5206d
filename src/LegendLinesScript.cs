using UnityEngine;
using System.Collections.Generic;

public class LegendLinesScript : MonoBehaviour
{
	private Object linePrefab;
	private List<MapPoint> mapPoints;

	void Start ()
	{
		// Loaded once per instance; Resources.Load returns null if the prefab path does not exist.
		linePrefab = Resources.Load("Prefabs/Legend/LegendLine");
	}

	// The points move with the map camera (MapPoint.Update), so the lines follow them each frame.
	void LateUpdate ()
	{
		if (mapPoints != null) DrawLinesForMapPoints(mapPoints);
	}

	public void DrawLinesForMapPoints(List<MapPoint> mapPoints){
		this.mapPoints = mapPoints;
		// One line from each point to the next, in this object's space (the points' parent); a line
		// drawn before is reused, so redrawing does not add more.
		for (int i = 1; i < mapPoints.Count; i++) {
			Transform line = transform.Find("Line" + i);
			if (line == null) {
				line = ((GameObject)Instantiate(linePrefab)).transform;
				line.SetParent(transform, false);
				line.name = "Line" + i;
			}
			LineRenderer lineRenderer = line.GetComponent<LineRenderer>();
			lineRenderer.SetPosition(0, mapPoints[i - 1].transform.localPosition);
			lineRenderer.SetPosition(1, mapPoints[i].transform.localPosition);
		}
	}
}
