// Power (weighted Voronoi) diagram of weighted sites clipped to a convex polygon. Each cell is the
// outline cut by the half-planes |x-s_i|²-w_i <= |x-s_j|²-w_j, read off the sites lifted onto the
// paraboloid (DualSite); every cell side remembers the site that cut it, which gives the
// neighbour Edges and the shared side lengths.
using System;
using System.Collections.Generic;
using Evrerel.Lib;
using Treemap.Voronoi.DataStructures;

namespace Treemap.Voronoi.Algorithm
{
	public class PowerDiagram
	{
		/// <summary>Side label of a side that lies on the clip outline.</summary>
		public const int OutlineSide = -1;

		public PowerDiagram(List<Site> sites, Polygon clipPolygon)
		{
			Sites = sites;
			ClipPolygon = clipPolygon;
			Edges = new List<Edge>();
			EdgeLengths = new List<double>();
			CellSides = new List<List<int>>();
		}

		public List<Site> Sites { get; set; }
		public Polygon ClipPolygon { get; set; }
		/// <summary>Pairs of sites whose cells share a side (lifted sites), after Compute.</summary>
		public List<Edge> Edges { get; private set; }
		/// <summary>Length of the shared side of Edges[k].</summary>
		public List<double> EdgeLengths { get; private set; }
		/// <summary>For each site, the label of each side of its cell (site index or OutlineSide); side k runs from vertex k to k+1.</summary>
		public List<List<int>> CellSides { get; private set; }

		private List<Vector2D> testBase;

		// scratch
		private List<Vector2D> bufV = new List<Vector2D>(64);
		private List<int> bufL = new List<int>(64);
		private int[] order = new int[0];
		private double[] dist = new double[0];
		private DualSite[] lifted = new DualSite[0];

		/// <summary>
		/// Computes every site's cell into Site.ClipPolygon (null when the cell is empty), and the neighbour edges.
		/// </summary>
		public void Compute()
		{
			int n = Sites.Count;
			if (lifted.Length < n) {
				lifted = new DualSite[n];
				dist = new double[n];
				order = new int[n];
			}
			double wMax = double.MinValue;
			for (int i = 0; i < n; i++) {
				lifted[i] = Sites[i].Lift();
				wMax = Math.Max(wMax, Sites[i].Weight);
			}
			while (CellSides.Count < n) {
				CellSides.Add(new List<int>());
			}
			while (CellSides.Count > n) {
				CellSides.RemoveAt(CellSides.Count - 1);
			}
			double scale = OutlineScale();
			double eps = scale * 1e-10;

			for (int i = 0; i < n; i++) {
				List<Vector2D> cell = new List<Vector2D>(ClipPolygon.Vertices);
				List<int> sides = CellSides[i];
				sides.Clear();
				for (int k = 0; k < cell.Count; k++) {
					sides.Add(OutlineSide);
				}
				Vector2D si = Sites[i].Location;
				int count = 0;
				for (int j = 0; j < n; j++) {
					if (j != i) {
						order[count] = j;
						dist[count] = Vector2D.Distance(si, Sites[j].Location);
						count++;
					}
				}
				Array.Sort(dist, order, 0, count);
				double reach = Reach(cell, si);
				double k0 = wMax - Sites[i].Weight;
				for (int o = 0; o < count; o++) {
					int j = order[o];
					double d = dist[o];
					if (cell.Count == 0) {
						break;
					}
					// the nearest a farther bisector can come to s_i; it grows with d, so no later site can cut the cell
					if (d > 0 && d / 2 - k0 / (2 * d) > reach + eps) {
						break;
					}
					Vector2D sj = Sites[j].Location;
					Vector2D normal = sj - si;
					if (normal.sqrMagnitude < eps * eps) {
						// coincident sites: the heavier one takes the place, ties go to the lower index
						if (Sites[j].Weight > Sites[i].Weight || (Sites[j].Weight == Sites[i].Weight && j < i)) {
							cell.Clear();
							sides.Clear();
						}
						continue;
					}
					double c = (lifted[j].Coordinate.z - lifted[i].Coordinate.z) / 2;
					if (ClipByHalfPlane(cell, sides, normal, c, j, eps)) {
						reach = Reach(cell, si);
					}
				}
				Sites[i].ClipPolygon = cell.Count >= 3 ? new Polygon(cell) : null;
				if (cell.Count < 3) {
					sides.Clear();
				}
			}
			CollectEdges(n);
		}

		private void CollectEdges(int n)
		{
			Edges.Clear();
			EdgeLengths.Clear();
			Dictionary<long, int> index = new Dictionary<long, int>();
			for (int i = 0; i < n; i++) {
				Polygon p = Sites[i].ClipPolygon;
				if (p == null) {
					continue;
				}
				List<int> sides = CellSides[i];
				for (int k = 0; k < sides.Count; k++) {
					int j = sides[k];
					if (j < 0) {
						continue;
					}
					double len = Vector2D.Distance(p.Vertices[k], p.Vertices[(k + 1) % p.Vertices.Count]);
					long key = (long)Math.Min(i, j) * 1000003L + Math.Max(i, j);
					int e;
					if (index.TryGetValue(key, out e)) {
						// each shared side is seen from both cells; keep the mean of the two measures
						EdgeLengths[e] = (EdgeLengths[e] + len) / 2;
					} else {
						index[key] = Edges.Count;
						Edges.Add(new Edge(lifted[i], lifted[j]));
						EdgeLengths.Add(len);
					}
				}
			}
		}

		/// <summary>Index of a site in Sites, by reference (for reading Edges).</summary>
		public int IndexOf(DualSite d)
		{
			return Sites.IndexOf(d.OriginalSite);
		}

		private double OutlineScale()
		{
			double s = 0;
			foreach (Vector2D v in ClipPolygon.Vertices) {
				s = Math.Max(s, Math.Max(Math.Abs(v.x), Math.Abs(v.y)));
			}
			return Math.Max(s, 1e-6);
		}

		private static double Reach(List<Vector2D> cell, Vector2D from)
		{
			double r = 0;
			foreach (Vector2D v in cell) {
				r = Math.Max(r, Vector2D.SqrDistance(v, from));
			}
			return Math.Sqrt(r);
		}

		/// <summary>
		/// Keeps the part of the convex outline with x·normal <= c; the new side gets the label. Returns
		/// true when something was cut off.
		/// </summary>
		private bool ClipByHalfPlane(List<Vector2D> cell, List<int> sides, Vector2D normal, double c, int label, double eps)
		{
			int m = cell.Count;
			double tol = eps * normal.magnitude;
			bool anyOut = false;
			for (int k = 0; k < m; k++) {
				if (Vector2D.Dot(cell[k], normal) - c > tol) {
					anyOut = true;
					break;
				}
			}
			if (!anyOut) {
				return false;
			}
			bufV.Clear();
			bufL.Clear();
			for (int k = 0; k < m; k++) {
				Vector2D p = cell[k];
				Vector2D q = cell[(k + 1) % m];
				double fp = Vector2D.Dot(p, normal) - c;
				double fq = Vector2D.Dot(q, normal) - c;
				bool pin = fp <= tol;
				bool qin = fq <= tol;
				if (pin) {
					bufV.Add(p);
					bufL.Add(sides[k]);
					if (!qin) {
						bufV.Add(p + (q - p) * (fp / (fp - fq)));
						bufL.Add(label);
					}
				} else if (qin) {
					bufV.Add(p + (q - p) * (fp / (fp - fq)));
					bufL.Add(sides[k]);
				}
			}
			// drop sides that came out with no length
			for (int k = 0; k < bufV.Count && bufV.Count > 0;) {
				int next = (k + 1) % bufV.Count;
				if (next != k && Vector2D.SqrDistance(bufV[k], bufV[next]) <= eps * eps) {
					bufL[k] = bufL[next];
					bufV.RemoveAt(next);
					bufL.RemoveAt(next);
					if (next < k) {
						k--;
					}
					continue;
				}
				k++;
			}
			cell.Clear();
			sides.Clear();
			if (bufV.Count >= 3) {
				cell.AddRange(bufV);
				sides.AddRange(bufL);
			}
			return true;
		}

		/// <summary>
		/// Moves every site on a small circle around where it was at the first call (a quarter of the
		/// distance to its nearest neighbour, one turn per 2π seconds) and computes the diagram again.
		/// </summary>
		public void UpdateSitesForTest(float time)
		{
			if (testBase == null || testBase.Count != Sites.Count) {
				testBase = new List<Vector2D>();
				foreach (Site s in Sites) {
					testBase.Add(s.Location);
				}
			}
			for (int i = 0; i < Sites.Count; i++) {
				double nearest = double.MaxValue;
				for (int j = 0; j < testBase.Count; j++) {
					if (j != i) {
						nearest = Math.Min(nearest, Vector2D.Distance(testBase[i], testBase[j]));
					}
				}
				double r = nearest == double.MaxValue ? 0 : nearest / 4;
				double a = time + i;
				Sites[i].Location = testBase[i] + new Vector2D(Math.Cos(a), Math.Sin(a)) * r;
			}
			Compute();
		}
	}
}
