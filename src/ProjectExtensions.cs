using System.Collections.Generic;
using UnityEngine;

public static class ProjectExtensions
{
	/// <summary>
	/// Puts the elements in a random order (Fisher-Yates), in place.
	/// </summary>
	public static void Shuffle<T>(this IList<T> list)
	{
		for (int i = list.Count - 1; i > 0; i--) {
			int j = Random.Range(0, i + 1);
			T item = list[i];
			list[i] = list[j];
			list[j] = item;
		}
	}

	/// <summary>
	/// What an orthographic camera sees, in world units, around its position.
	/// </summary>
	public static Bounds OrthographicBounds(this Camera camera)
	{
		float height = camera.orthographicSize * 2;
		return new Bounds(camera.transform.position, new Vector3(height * camera.aspect, height, 0));
	}
}
