using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public static class ProjectExtensions
{
	public static void Shuffle<T>(this IList<T> list) { }
	public static Bounds OrthographicBounds(this Camera camera) => default;
}
