// Stand-in for the outside Fortune Voronoi library (namespace Voronoi): computes the Voronoi diagram
// of points inside a box. Not Fortune's sweep: each cell is the box cut by the perpendicular bisectors
// to the other sites (same diagram, O(n²), plenty for a field's few dozen sites).
using System;
using System.Collections.Generic;

namespace Voronoi
{
	public class FortuneVoronoi
	{
		public VoronoiGraph graph;

		private float minX, minY, maxX, maxY;
		private List<float> baseX = new List<float>();
		private List<float> baseY = new List<float>();

		/// <summary>Computes the diagram of the sites inside the box into graph and returns it.</summary>
		public VoronoiGraph Compute(List<Point> sites, float minX, float minY, float maxX, float maxY)
		{
			this.minX = minX;
			this.minY = minY;
			this.maxX = maxX;
			this.maxY = maxY;
			baseX.Clear();
			baseY.Clear();
			foreach (Point p in sites) {
				baseX.Add(p.x);
				baseY.Add(p.y);
			}
			graph = Build(sites);
			return graph;
		}

		/// <summary>
		/// Moves every site on a circle around the place it was given at (a quarter of the distance to
		/// its nearest neighbour, one turn per 2π seconds) and computes the diagram again.
		/// </summary>
		public void UpdateSitesForTest(float time)
		{
			if (graph == null) {
				return;
			}
			List<Point> sites = graph.sites;
			for (int i = 0; i < sites.Count && i < baseX.Count; i++) {
				double nearest = double.MaxValue;
				for (int j = 0; j < baseX.Count; j++) {
					if (j != i) {
						double dx = baseX[j] - baseX[i], dy = baseY[j] - baseY[i];
						nearest = Math.Min(nearest, Math.Sqrt(dx * dx + dy * dy));
					}
				}
				double r = nearest == double.MaxValue ? 0 : nearest / 4;
				sites[i].x = (float)(baseX[i] + r * Math.Cos(time + i));
				sites[i].y = (float)(baseY[i] + r * Math.Sin(time + i));
			}
			graph = Build(sites);
		}

		private VoronoiGraph Build(List<Point> sites)
		{
			VoronoiGraph g = new VoronoiGraph();
			for (int i = 0; i < sites.Count; i++) {
				sites[i].algorithmID = i;
				g.sites.Add(sites[i]);
				g.cells.Add(new Cell(sites[i]));
			}
			for (int i = 0; i < sites.Count; i++) {
				Point s = sites[i];
				List<double> xs = new List<double> { minX, maxX, maxX, minX };
				List<double> ys = new List<double> { minY, minY, maxY, maxY };
				for (int j = 0; j < sites.Count && xs.Count > 0; j++) {
					Point o = sites[j];
					if (j == i) {
						continue;
					}
					double nx = o.x - s.x, ny = o.y - s.y;
					if (nx == 0 && ny == 0) {
						if (j < i) {
							xs.Clear();
						}
						continue;
					}
					// keep the points nearer to s than to o: x·n <= c
					double c = (nx * (o.x + s.x) + ny * (o.y + s.y)) / 2;
					Clip(xs, ys, nx, ny, c);
				}
				for (int k = 0; k < xs.Count; k++) {
					int k1 = (k + 1) % xs.Count;
					g.cells[i].halfEdges.Add(new HalfEdge(new Point((float)xs[k], (float)ys[k]), new Point((float)xs[k1], (float)ys[k1])));
				}
			}
			return g;
		}

		private static void Clip(List<double> xs, List<double> ys, double nx, double ny, double c)
		{
			List<double> ox = new List<double>();
			List<double> oy = new List<double>();
			int m = xs.Count;
			for (int k = 0; k < m; k++) {
				int k1 = (k + 1) % m;
				double fp = xs[k] * nx + ys[k] * ny - c;
				double fq = xs[k1] * nx + ys[k1] * ny - c;
				double t = fp / (fp - fq);
				if (fp <= 0) {
					ox.Add(xs[k]);
					oy.Add(ys[k]);
					if (fq > 0) {
						ox.Add(xs[k] + (xs[k1] - xs[k]) * t);
						oy.Add(ys[k] + (ys[k1] - ys[k]) * t);
					}
				} else if (fq <= 0) {
					ox.Add(xs[k] + (xs[k1] - xs[k]) * t);
					oy.Add(ys[k] + (ys[k1] - ys[k]) * t);
				}
			}
			xs.Clear();
			ys.Clear();
			if (ox.Count >= 3) {
				xs.AddRange(ox);
				ys.AddRange(oy);
			}
		}
	}
}
