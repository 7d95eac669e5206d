// A triangle of the lifted sites' lower hull (the regular triangulation dual to the power diagram):
// three Edges linked in a cycle through NextEdge, each knowing this face.
using System.Collections.Generic;

namespace Treemap.Voronoi.DataStructures
{
	public class TriangularFace
	{
		public TriangularFace(DualSite a, DualSite b, DualSite c)
		{
			Edges = new List<Edge> { new Edge(a, b), new Edge(b, c), new Edge(c, a) };
			for (int i = 0; i < 3; i++) {
				Edges[i].NextEdge = Edges[(i + 1) % 3];
				Edges[i].SetFace(this);
			}
		}

		public List<Edge> Edges { get; private set; }
	}
}
