// One level of the Voronoi treemap: the children of one inner node as weighted sites in the node's
// polygon. Each Iterate computes the power diagram, then (until the areas are close) moves the
// sites to their cells' centroids, and corrects the weights with a Newton step so each cell's share
// of the polygon's area approaches the child's share of the attribute.
using System;
using System.Collections.Generic;
using Evrerel.Lib;
using Treemap.Voronoi.DataStructures;

namespace Treemap.Voronoi.Algorithm
{
	public class VoronoiTreemapSingleLayer
	{
		public VoronoiTreemapSingleLayer(PolygonNode polygonNode, DoubleNode attributeNode, Random random)
		{
			PolygonNode = polygonNode;
			AttributeNode = attributeNode;
			this.random = random;
			Sites = new List<Site>();
			for (int i = 0; i < attributeNode.Children.Count; i++) {
				Sites.Add(new Site(Vector2D.zero, 0));
			}
			Diagram = new PowerDiagram(Sites, polygonNode.NodeValue);
		}

		public List<Site> Sites { get; set; }
		public PolygonNode PolygonNode { get; private set; }
		public DoubleNode AttributeNode { get; private set; }
		public PowerDiagram Diagram { get; private set; }
		/// <summary>Largest relative area error, |area - target| / target, of the last computed diagram.</summary>
		public double Error { get; private set; }
		public int Iterations { get; set; }
		public bool Converged { get; set; }

		private Random random;
		private bool placed;
		private Vector2D lastCentroid;
		private double[] targets = new double[0];
		private double[] areas = new double[0];

		/// <summary>Drops the site of the child at position index.</summary>
		public void RemoveSite(int index)
		{
			Sites.RemoveAt(index);
		}

		/// <summary>Starts over with the current sites (after a change of weights or of the outline).</summary>
		public void Reset()
		{
			Iterations = 0;
			Converged = false;
		}

		/// <summary>
		/// One step. Moves sites only while the error is above coarseThreshold; stops (Converged) when
		/// it is below fineThreshold. The children's polygons always hold the last computed diagram.
		/// </summary>
		public void Iterate(double coarseThreshold, double fineThreshold)
		{
			Polygon outline = PolygonNode.NodeValue;
			Diagram.ClipPolygon = outline;
			int n = Sites.Count;
			if (n == 0 || outline == null || outline.Vertices.Count < 3) {
				Converged = true;
				return;
			}
			if (n == 1) {
				placed = true;
				Sites[0].ClipPolygon = outline;
				Sites[0].Location = lastCentroid = outline.GetCentroid();
				Publish();
				Error = 0;
				Converged = true;
				return;
			}
			FollowOutline(outline);
			Recompute(outline);
			if (Error < fineThreshold) {
				Converged = true;
				return;
			}
			Iterations++;
			if (Error >= coarseThreshold) {
				MoveSitesToCentroids();
				Recompute(outline);
			}
			if (HasEmptyCell()) {
				return;
			}
			NewtonStep();
		}

		// The cells of the current sites, measured; a site left without a cell is placed again.
		private void Recompute(Polygon outline)
		{
			Diagram.Compute();
			MeasureAreas(outline);
			if (ReplaceEmptySites(outline)) {
				Diagram.Compute();
				MeasureAreas(outline);
			}
			Publish();
		}

		private void MeasureAreas(Polygon outline)
		{
			int n = Sites.Count;
			if (targets.Length < n) {
				targets = new double[n];
				areas = new double[n];
			}
			double total = outline.GetArea();
			double sum = 0;
			for (int i = 0; i < n; i++) {
				sum += Math.Max(0, AttributeNode.Children[i].NodeValue);
			}
			double err = 0;
			for (int i = 0; i < n; i++) {
				double share = sum > 0 ? Math.Max(0, AttributeNode.Children[i].NodeValue) / sum : 1.0 / n;
				targets[i] = total * share;
				Polygon cell = Sites[i].ClipPolygon;
				areas[i] = cell == null ? 0 : cell.GetArea();
				err = Math.Max(err, Math.Abs(areas[i] - targets[i]) / Math.Max(targets[i], total * 1e-9));
			}
			Error = err;
		}

		/// <summary>Gives each child's polygon node its cell (an outline with no vertices while the cell is empty).</summary>
		private void Publish()
		{
			for (int i = 0; i < Sites.Count && i < PolygonNode.Children.Count; i++) {
				PolygonNode.Children[i].NodeValue = Sites[i].ClipPolygon ?? new Polygon();
			}
		}

		/// <summary>
		/// The first time, places the sites at random in the outline; later, moves them along with the
		/// outline's centroid and keeps them inside it.
		/// </summary>
		private void FollowOutline(Polygon outline)
		{
			Vector2D c = outline.GetCentroid();
			if (!placed) {
				placed = true;
				foreach (Site s in Sites) {
					s.Location = RandomPointIn(outline);
					s.Weight = 0;
				}
			} else {
				Vector2D shift = c - lastCentroid;
				foreach (Site s in Sites) {
					s.Location = s.Location + shift;
				}
			}
			lastCentroid = c;
			KeepSitesInside(outline);
		}

		/// <summary>
		/// A site left outside the outline (the outline moved) is pulled onto the segment towards the
		/// outline's centroid, just inside.
		/// </summary>
		private void KeepSitesInside(Polygon outline)
		{
			Vector2D c = outline.GetCentroid();
			foreach (Site s in Sites) {
				if (outline.IsInPolygon(s.Location)) {
					continue;
				}
				double lo = 0, hi = 1;
				for (int k = 0; k < 30; k++) {
					double mid = (lo + hi) / 2;
					if (outline.IsInPolygon(c + (s.Location - c) * mid)) {
						lo = mid;
					} else {
						hi = mid;
					}
				}
				s.Location = c + (s.Location - c) * (lo * 0.9);
			}
		}

		private bool HasEmptyCell()
		{
			foreach (Site s in Sites) {
				if (s.ClipPolygon == null) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// A site whose cell vanished gets a new random place q in the outline and the weight that makes
		/// its cell there about as large as a disc of its target area: w = max_j(w_j - |q-s_j|²) + target/π.
		/// Returns true when any was replaced.
		/// </summary>
		private bool ReplaceEmptySites(Polygon outline)
		{
			bool any = false;
			for (int i = 0; i < Sites.Count; i++) {
				Site s = Sites[i];
				if (s.ClipPolygon != null) {
					continue;
				}
				Vector2D q = RandomPointIn(outline);
				double w = double.MinValue;
				for (int j = 0; j < Sites.Count; j++) {
					if (j != i && Sites[j].ClipPolygon != null) {
						w = Math.Max(w, Sites[j].Weight - Vector2D.SqrDistance(q, Sites[j].Location));
					}
				}
				s.Location = q;
				s.Weight = (w == double.MinValue ? 0 : w) + targets[i] / Math.PI;
				any = true;
			}
			return any;
		}

		/// <summary>
		/// Lloyd step: each site to its cell's centroid; then weights are shifted so the lowest is 0 and
		/// capped so that √w stays below the distance to the nearest other site (so every site stays in its cell).
		/// </summary>
		private void MoveSitesToCentroids()
		{
			foreach (Site s in Sites) {
				if (s.ClipPolygon != null) {
					s.Location = s.ClipPolygon.GetCentroid();
				}
			}
			NormalizeWeights();
			for (int i = 0; i < Sites.Count; i++) {
				double nearest = double.MaxValue;
				for (int j = 0; j < Sites.Count; j++) {
					if (j != i) {
						nearest = Math.Min(nearest, Vector2D.SqrDistance(Sites[i].Location, Sites[j].Location));
					}
				}
				if (Sites[i].Weight > nearest) {
					Sites[i].Weight = nearest;
				}
			}
		}

		private void NormalizeWeights()
		{
			double wMin = double.MaxValue;
			foreach (Site s in Sites) {
				wMin = Math.Min(wMin, s.Weight);
			}
			foreach (Site s in Sites) {
				s.Weight -= wMin;
			}
		}

		/// <summary>
		/// Newton step on the weights: raising w_i by δ moves the side shared with j by δ/(2·d_ij), so the
		/// area change is a graph Laplacian with edge weights L_ij/(2·d_ij). Solves L·δ = target - area
		/// (conjugate gradients) and takes the step; a cell that vanishes on the way is placed again
		/// (ReplaceEmptySites) by the next iteration.
		/// </summary>
		private void NewtonStep()
		{
			int n = Sites.Count;
			List<Edge> edges = Diagram.Edges;
			int m = edges.Count;
			int[] ei = new int[m];
			int[] ej = new int[m];
			double[] ec = new double[m];
			double[] ed = new double[m];
			for (int k = 0; k < m; k++) {
				ei[k] = Diagram.IndexOf(edges[k].Vertex0);
				ej[k] = Diagram.IndexOf(edges[k].Vertex1);
				ed[k] = Math.Max(Vector2D.Distance(Sites[ei[k]].Location, Sites[ej[k]].Location), 1e-12);
				ec[k] = Diagram.EdgeLengths[k] / (2 * ed[k]);
			}
			double[] r = new double[n];
			double mean = 0;
			for (int i = 0; i < n; i++) {
				r[i] = targets[i] - areas[i];
				mean += r[i];
			}
			mean /= n;
			for (int i = 0; i < n; i++) {
				r[i] -= mean;
			}
			double[] delta = SolveLaplacian(n, m, ei, ej, ec, r);
			for (int i = 0; i < n; i++) {
				Sites[i].Weight += delta[i];
			}
			NormalizeWeights();
		}

		private static double[] SolveLaplacian(int n, int m, int[] ei, int[] ej, double[] ec, double[] b)
		{
			double[] x = new double[n];
			double[] r = (double[])b.Clone();
			double[] p = (double[])b.Clone();
			double[] ap = new double[n];
			double rr = Dot(r, r);
			double stop = rr * 1e-20;
			for (int it = 0; it < 2 * n + 10 && rr > stop && rr > 0; it++) {
				Array.Clear(ap, 0, n);
				for (int k = 0; k < m; k++) {
					double d = ec[k] * (p[ei[k]] - p[ej[k]]);
					ap[ei[k]] += d;
					ap[ej[k]] -= d;
				}
				double pap = Dot(p, ap);
				if (pap <= 0) {
					break;
				}
				double a = rr / pap;
				for (int i = 0; i < n; i++) {
					x[i] += a * p[i];
					r[i] -= a * ap[i];
				}
				double rrNew = Dot(r, r);
				double beta = rrNew / rr;
				rr = rrNew;
				for (int i = 0; i < n; i++) {
					p[i] = r[i] + beta * p[i];
				}
			}
			return x;
		}

		private static double Dot(double[] a, double[] b)
		{
			double s = 0;
			for (int i = 0; i < a.Length; i++) {
				s += a[i] * b[i];
			}
			return s;
		}

		/// <summary>Maps the layer's sites from the bounding box of one outline to that of another.</summary>
		public void MapSites(Polygon from, Polygon to)
		{
			if (from == null || to == null) {
				return;
			}
			double fx0, fy0, fx1, fy1, tx0, ty0, tx1, ty1;
			Box(from, out fx0, out fy0, out fx1, out fy1);
			Box(to, out tx0, out ty0, out tx1, out ty1);
			double sx = fx1 > fx0 ? (tx1 - tx0) / (fx1 - fx0) : 0;
			double sy = fy1 > fy0 ? (ty1 - ty0) / (fy1 - fy0) : 0;
			foreach (Site s in Sites) {
				double x = fx1 > fx0 ? tx0 + (s.Location.x - fx0) * sx : (tx0 + tx1) / 2;
				double y = fy1 > fy0 ? ty0 + (s.Location.y - fy0) * sy : (ty0 + ty1) / 2;
				s.Location = new Vector2D(x, y);
				s.Weight *= Math.Abs(sx * sy);
			}
			lastCentroid = to.GetCentroid();
		}

		private static void Box(Polygon p, out double x0, out double y0, out double x1, out double y1)
		{
			x0 = y0 = double.MaxValue;
			x1 = y1 = double.MinValue;
			foreach (Vector2D v in p.Vertices) {
				x0 = Math.Min(x0, v.x);
				y0 = Math.Min(y0, v.y);
				x1 = Math.Max(x1, v.x);
				y1 = Math.Max(y1, v.y);
			}
		}

		private Vector2D RandomPointIn(Polygon p)
		{
			if (p == null || p.Vertices.Count == 0) {
				return Vector2D.zero;
			}
			double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
			foreach (Vector2D v in p.Vertices) {
				minX = Math.Min(minX, v.x);
				minY = Math.Min(minY, v.y);
				maxX = Math.Max(maxX, v.x);
				maxY = Math.Max(maxY, v.y);
			}
			for (int k = 0; k < 100; k++) {
				Vector2D q = new Vector2D(minX + random.NextDouble() * (maxX - minX), minY + random.NextDouble() * (maxY - minY));
				if (p.IsInPolygon(q)) {
					return q;
				}
			}
			return p.GetCentroid();
		}
	}
}
