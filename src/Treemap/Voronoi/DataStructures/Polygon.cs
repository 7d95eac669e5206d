// The treemap's polygon: a closed outline of Vector2D points in treemap units (power-diagram cells,
// the boundary). Cells are convex and counter-clockwise; the point test also works for any simple polygon.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Evrerel.Lib;

namespace Treemap.Voronoi.DataStructures
{
	public class Polygon
	{
		public List<Vector2D> Vertices { get; set; }

		public Polygon()
		{
			Vertices = new List<Vector2D>();
		}

		public Polygon(List<Vector2D> vertices)
		{
			Vertices = vertices;
		}

		/// <summary>
		/// Builds the polygon from x,y pairs (the treemap boundary format) and turns it counter-clockwise.
		/// </summary>
		public static Polygon FromPairs(List<double> xy)
		{
			Polygon p = new Polygon();
			for (int i = 0; i + 1 < xy.Count; i += 2) {
				p.Vertices.Add(new Vector2D(xy[i], xy[i + 1]));
			}
			if (p.SignedArea() < 0) {
				p.Vertices.Reverse();
			}
			return p;
		}

		/// <summary>
		/// Shoelace area, positive for a counter-clockwise outline.
		/// </summary>
		public double SignedArea()
		{
			double a = 0;
			int n = Vertices.Count;
			for (int i = 0; i < n; i++) {
				Vector2D p = Vertices[i];
				Vector2D q = Vertices[(i + 1) % n];
				a += p.x * q.y - q.x * p.y;
			}
			return a / 2;
		}

		public double GetArea()
		{
			return Math.Abs(SignedArea());
		}

		/// <summary>
		/// Area centroid; the mean of the vertices when the outline has no area.
		/// </summary>
		public Vector2D GetCentroid()
		{
			int n = Vertices.Count;
			if (n == 0) {
				return Vector2D.zero;
			}
			double a = 0, cx = 0, cy = 0;
			Vector2D o = Vertices[0];
			for (int i = 0; i < n; i++) {
				Vector2D p = Vertices[i] - o;
				Vector2D q = Vertices[(i + 1) % n] - o;
				double cross = p.x * q.y - q.x * p.y;
				a += cross;
				cx += (p.x + q.x) * cross;
				cy += (p.y + q.y) * cross;
			}
			if (Math.Abs(a) < 1e-12) {
				Vector2D mean = Vector2D.zero;
				foreach (Vector2D v in Vertices) {
					mean += v;
				}
				return mean / n;
			}
			return new Vector2D(o.x + cx / (3 * a), o.y + cy / (3 * a));
		}

		/// <summary>
		/// Even-odd crossing test: true when p lies inside the outline.
		/// </summary>
		public bool IsInPolygon(Vector2D p)
		{
			bool inside = false;
			int n = Vertices.Count;
			for (int i = 0, j = n - 1; i < n; j = i++) {
				Vector2D a = Vertices[i];
				Vector2D b = Vertices[j];
				if ((a.y > p.y) != (b.y > p.y)) {
					double x = a.x + (p.y - a.y) * (b.x - a.x) / (b.y - a.y);
					if (p.x < x) {
						inside = !inside;
					}
				}
			}
			return inside;
		}

		public string PolygonString()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("Polygon(").Append(Vertices.Count).Append("):");
			foreach (Vector2D v in Vertices) {
				sb.Append(' ').Append(v.x.ToString("F4", CultureInfo.InvariantCulture))
					.Append(',').Append(v.y.ToString("F4", CultureInfo.InvariantCulture));
			}
			return sb.ToString();
		}
	}
}
