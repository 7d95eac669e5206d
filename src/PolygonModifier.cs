/*
 * Shrinks and rounds polygons held as lists of Unity Vector2 points, editing the list in place.
 * Contraction moves each edge inward by a radius and intersects neighbouring moved edges to get
 * new corners. It then merges corners whose paths from their originals cross, and collapses the
 * polygon to its centroid if the result inverts or has fewer than three points. Rounding contracts
 * and then pushes the edges back out with arcs at the corners. The static lists are scratch space
 * shared by every call.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Evrerel.Lib;

using vector2 = UnityEngine.Vector2;

public partial class PolygonModifier
{
	private static List<vector2> _orig = new List<vector2>(100);
	private static List<vector2> _S = new List<vector2>(100);
	private static List<vector2> _E = new List<vector2>(100);
	private static List<int> _remove = new List<int>(100);
	private static List<vector2> _normals = new List<vector2>(100);

	private static int PointInLine(vector2 point, vector2 ps, vector2 pe)
	{
		if (point == ps || point == pe)
			return 2;
		// Returns 2 when the point is an end or lies between the ends, 1 when it is collinear but
		// outside, and 0 otherwise. Example: (1,0) between (0,0) and (2,0) gives prod −1 and 1 =
		// 1·1, so 2.
		float prod = vector2.Dot(ps - point, pe - point);
		if (prod * prod == (ps - point).sqrMagnitude * (pe - point).sqrMagnitude) {
			if (prod <= 0)
				return 2;
			return 1;
		}
		return 0;
	}

	public static void Contraction(List<vector2> vertices, float contractionRadius)
	{
		// A negative radius counts as zero, which leaves the polygon unchanged.
		float R = Mathf.Max(0, contractionRadius);
		if (R == 0)
			return;
		// The centroid is taken before the vertices are overwritten, because it is the fallback
		// result.
		vector2 centroid = (vector2)new Treemap.Voronoi.DataStructures.Polygon(vertices.ConvertAll(v => (Vector2D)v)).GetCentroid();
		_S.Clear();
		_E.Clear();
		for (int idx = 0; idx != vertices.Count; idx++) {
			var A = vertices[idx > 0 ? idx - 1 : vertices.Count - 1];
			var B = vertices[idx];
			var C = vertices[(idx + 1) % vertices.Count];
			vector2 c = (C - B).normalized;
			vector2 normal = new vector2(-c.y, c.x);
			vector2 cc = (A + C) / 2 - B;
			// cc points from B toward the midpoint of its neighbours, and the normal is flipped to
			// that side, so at a convex corner the moved edge goes inward.
			if (vector2.Dot(cc, normal) < 0)
				normal = -normal;
			_S.Add(B + normal * R);	//line segment S..E
			_E.Add(C + normal * R);
		}
		//Separating loop
		_orig.Clear();
		for (int idx = 0; idx != vertices.Count; idx++) {
			int previous = idx > 0 ? idx - 1 : vertices.Count - 1;
			vector2 a0 = _S[previous];
			vector2 a1 = _E[previous];
			vector2 b0 = _S[idx];
			vector2 b1 = _E[idx];
			vector2 x = vector2.zero;
			LineIntersected(a0, a1, b0, b1, ref x);
			_orig.Add(vertices[idx]);
			// _orig keeps the old corner, so each vertex has a path from its old to its new
			// position for the crossing tests below.
			vertices[idx] = x;
		}
		//Filter loop over the new polygon
		for (int succ_eccentricity = 1; succ_eccentricity <= 2; succ_eccentricity++) {
			// Pass 1 tests adjacent corners, and pass 2 tests corners with one vertex between
			// them; each pass needs at least 3 + gap vertices.
			while (vertices.Count >= 3 + succ_eccentricity) {
				float bestLenSq = 0;
				int bestIndex = 0;
				vector2 bestPoint = vector2.zero;
				for (int idx = 0; idx < vertices.Count; idx++) {
					int idx1 = (idx + 1) % vertices.Count;
					int idx2 = (idx + 1 + succ_eccentricity) % vertices.Count;
					int idx3 = (idx + 2 + succ_eccentricity) % vertices.Count;
					vector2 pointIntersected = vector2.zero;
					if (LineIntersected(_orig[idx1], vertices[idx1], _orig[idx2], vertices[idx2], ref pointIntersected) == 2) {	//second ray segment is contained inside the first one
						vector2 tempPointIntersection = vector2.zero;	//potentially the new replacement point
						LineIntersected(vertices[idx], vertices[idx1], vertices[idx2], vertices[idx3], ref tempPointIntersection);
						float tempLenSq = Mathf.Max((vertices[idx1] - tempPointIntersection).sqrMagnitude, (vertices[idx2] - tempPointIntersection).sqrMagnitude); //the difference shift from moving S and E to the new point
						// Among all crossings, the one whose replacement point moves the corners
						// furthest is merged first.
						if (bestLenSq <= tempLenSq) {
							bestLenSq = tempLenSq;
							bestIndex = idx;
							bestPoint = tempPointIntersection;
						}
					}
				}
				if (bestLenSq == 0)
					break;
				int i1 = (bestIndex + 1) % vertices.Count;
				int i2 = (bestIndex + 1 + succ_eccentricity) % vertices.Count;
				int i3 = (bestIndex + 2 + succ_eccentricity) % vertices.Count;
				vertices[i1] = bestPoint;
				vector2 optimalOrigin = vector2.zero;
				// The merged corner's origin becomes the crossing of the original edges, so later
				// path tests stay consistent.
				if (LineIntersected(_orig[bestIndex], _orig[i1], _orig[i2], _orig[i3], ref optimalOrigin) > 0)
					_orig[i1] = optimalOrigin;
				_remove.Clear();
				for (int i = bestIndex + 2; i <= bestIndex + 1 + succ_eccentricity; i++)
					_remove.Add(i % vertices.Count);
				// The modulo wrap can list a low index after a high one, so the indices are sorted
				// and deleted from the end to keep the rest valid. Example: 5 vertices, bestIndex
				// 2 and gap 2 give 4 and 0, which are removed as 4 then 0.
				_remove.Sort();
				for (int i = _remove.Count - 1; i >= 0; i--) {
					vertices.RemoveAt(_remove[i]);
					_orig.RemoveAt(_remove[i]);
				}
			}
		}
		//합쳐진 정점들이 다시 갈려나갔다면 한점이다
		for (int idx = 0; idx < vertices.Count; ++idx) {
			int prev = idx > 0 ? idx - 1 : vertices.Count - 1;
			// An edge that now points against its original direction means the offset turned the
			// polygon inside out.
			if (vector2.Dot(vertices[idx] - vertices[prev], _orig[idx] - _orig[prev]) < 0) {
				ReduceToSingle(vertices, centroid);
				return;
			}
		}
		if (vertices.Count < 3)
			ReduceToSingle(vertices, centroid);
	}

	private static vector2 MidVector(List<vector2> vertices)
	{
		if (vertices.Count == 0)
			return vector2.zero;
		vector2 mid = vector2.zero;
		for (int i = 0; i != vertices.Count; i++)
			mid += vertices[i];
		return mid / vertices.Count;
	}

	private static float Dispersion(List<vector2> vertices)
	{
		if (vertices.Count <= 1)
			return 0;
		vector2 mid = MidVector(vertices);
		float len = 0;
		for (int i = 0; i != vertices.Count; i++)
			len += (vertices[i] - mid).sqrMagnitude;
		return len / vertices.Count;
	}

	private static int Orientation(List<vector2> vertices)
	{
		int ort = 0;
		for (int idx = 0; idx != vertices.Count; idx++) {
			int idx1 = (idx + 1) % vertices.Count;
			int idx2 = (idx + 2) % vertices.Count;
			// Each corner adds the sign of its turn, and the result is the sign of the total: 1
			// when left turns dominate.
			ort += System.Math.Sign(Vector3.Cross(vertices[idx1] - vertices[idx], vertices[idx2] - vertices[idx1]).z);
		}
		return System.Math.Sign(ort);
	}

	private static void ReduceToSingle(List<vector2> vertices, vector2 mid)
	{
		vertices.Clear();
		vertices.Add(mid);
	}

	/// <summary>
	/// Shrinks by the radius, then pushes each edge back out and fills each corner with an arc,
	/// giving the original outline with rounded corners. A polygon that the shrink collapses stays
	/// its centroid.
	/// </summary>
	public static void Rounding(List<vector2> vertices, float radius)
	{
		if (vertices.Count < 3)
			return;
		Contraction(vertices, radius);
		if (vertices.Count < 3)
			return;
		//Calc normals
		_normals.Clear();
		for (int idx = 0; idx != vertices.Count; idx++) {
			var A = vertices[idx > 0 ? idx - 1 : vertices.Count - 1];
			var B = vertices[idx];
			var C = vertices[(idx + 1) % vertices.Count];
			vector2 c = (C - B).normalized;
			vector2 normal = new vector2(-c.y, c.x);
			vector2 cc = (A + C) / 2 - B;
			if (vector2.Dot(cc, normal) < 0)
				normal = -normal;
			_normals.Add(normal);
		}
		//Adding points
		_orig.Clear();
		for (int idx = 0; idx != vertices.Count; idx++)
			_orig.Add(vertices[idx]);
		vertices.Clear();
		// The turn direction of the first corner is used to rotate at every corner.
		float ort = Mathf.Sign(_normals[0].x * _normals[1].y - _normals[0].y * _normals[1].x);
		for (int i = 0; i != _orig.Count; i++) {
			int nexti = (i + 1) % _orig.Count;
			vector2 curOrigPoint = _orig[i];
			vector2 nextOrigPoint = _orig[nexti];
			// The normals point inward, so subtracting the radius pushes each edge back out by
			// that same radius.
			vertices.Add(curOrigPoint - _normals[i] * radius);
			vertices.Add(nextOrigPoint - _normals[i] * radius);
			float angle = Mathf.Acos(vector2.Dot(_normals[i], _normals[nexti]));
			// There is about one segment per 11.25° of turn, clamped to 1..16. A 90° corner gives
			// 8.5, truncated to 8, and the loop adds 7 inner arc points because the edge points
			// supply the ends.
			int subdivideCount = (int)Mathf.Clamp(angle * 16 / (Mathf.PI) + 0.5f, 1, 16);
			angle = angle * ort / subdivideCount;
			float cos = Mathf.Cos(angle);
			float sin = Mathf.Sin(angle);
			vector2 rotation = _normals[i];
			for (int j = 0; j < subdivideCount - 1; j++) {
				rotation = new Vector2(rotation.x * cos - rotation.y * sin, rotation.x * sin + rotation.y * cos);
				vertices.Add(nextOrigPoint - rotation * radius);
			}
		}
	}

	private static float ApproximateRadius(List<vector2> vertices)
	{
		if (vertices.Count <= 1)
			return 0;
		//Gauss area via The shoelace formula
		float area = 0;
		float totalLength = 0;
		for (int idx = 0; idx != vertices.Count; idx++) {
			int idx1 = (idx + 1) % vertices.Count;
			// This sum is twice the signed area, so the return is 2A/P, the inradius for a polygon
			// with an incircle. Example: a 2×2 square gives |−8| / 8 = 1.
			area += (vertices[idx].x + vertices[idx1].x) * (vertices[idx].y - vertices[idx1].y);
			totalLength += (vertices[idx] - vertices[idx1]).magnitude;
		}
		//Now we can just apply porportion A/P = R/2
		return Mathf.Abs(area) / totalLength;
	}

	public static float ValidRoundingRadius(List<vector2> vertices)
	{
		return ApproximateRadius(vertices) / 2.0f; //It's not the exact mathematical value, but reliable insurance.
	}

}
