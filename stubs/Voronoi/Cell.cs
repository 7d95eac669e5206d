// Stand-in for the outside Fortune Voronoi library (namespace Voronoi): a site's cell, its sides in
// counter-clockwise order (empty when the site has no cell inside the box).
using System.Collections.Generic;

namespace Voronoi
{
	public class Cell
	{
		public Point site;
		public List<HalfEdge> halfEdges = new List<HalfEdge>();

		public Cell(Point site)
		{
			this.site = site;
		}
	}
}
