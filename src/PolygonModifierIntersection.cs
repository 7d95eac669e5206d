// The rest of PolygonModifier: intersection of two lines given by two segments, as Contraction reads it.
using UnityEngine;

public partial class PolygonModifier
{
	/// <summary>
	/// Intersects the line through a0,a1 with the line through b0,b1 and writes the crossing point.
	/// Returns 0 when the lines are parallel (no single crossing; intersection gets the point halfway
	/// between a1 and b0, which is where two shifted neighbour edges on one straight line meet),
	/// 1 when the lines cross outside one of the segments, 2 when the crossing lies on both segments
	/// (for collinear segments: when they overlap; intersection is then the middle of the overlap).
	/// </summary>
	public static int LineIntersected(Vector2 a0, Vector2 a1, Vector2 b0, Vector2 b1, ref Vector2 intersection)
	{
		double dax = a1.x - a0.x, day = a1.y - a0.y;
		double dbx = b1.x - b0.x, dby = b1.y - b0.y;
		double wx = b0.x - a0.x, wy = b0.y - a0.y;
		double den = dax * dby - day * dbx;
		double la = dax * dax + day * day;
		double lb = dbx * dbx + dby * dby;
		if (den * den <= 1e-12 * la * lb || la == 0 || lb == 0) {
			intersection = new Vector2((a1.x + b0.x) / 2, (a1.y + b0.y) / 2);
			// parallel: overlapping collinear segments still count as one inside the other
			double off = wx * day - wy * dax;
			if (la > 0 && off * off <= 1e-12 * la * la) {
				double t0 = (wx * dax + wy * day) / la;
				double t1 = ((b1.x - a0.x) * dax + (b1.y - a0.y) * day) / la;
				double lo = System.Math.Max(0, System.Math.Min(t0, t1));
				double hi = System.Math.Min(1, System.Math.Max(t0, t1));
				if (lo <= hi) {
					double t = (lo + hi) / 2;
					intersection = new Vector2((float)(a0.x + dax * t), (float)(a0.y + day * t));
					return 2;
				}
			}
			return 0;
		}
		double ta = (wx * dby - wy * dbx) / den;
		double tb = (wx * day - wy * dax) / den;
		intersection = new Vector2((float)(a0.x + dax * ta), (float)(a0.y + day * ta));
		const double e = 1e-6;
		if (ta >= -e && ta <= 1 + e && tb >= -e && tb <= 1 + e) {
			return 2;
		}
		return 1;
	}
}
