using UnityEngine;

public partial class PolygonModifier
{
	public static int LineIntersected(Vector2 a0, Vector2 a1, Vector2 b0, Vector2 b1, ref Vector2 intersection) => default;
}
