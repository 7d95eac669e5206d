// Stand-in for the outside Fortune Voronoi library (namespace Voronoi): the computed diagram, the
// sites and one cell per site (cells[site.algorithmID]).
using System.Collections.Generic;

namespace Voronoi
{
	public class VoronoiGraph
	{
		public List<Point> sites = new List<Point>();
		public List<Cell> cells = new List<Cell>();

		/// <summary>
		/// The cell of the site whose position in sites is the identifier (as ChunkManager names graph
		/// chunks); null when there is no such site or its cell is empty.
		/// </summary>
		public Cell GetCell(string identifier)
		{
			int i;
			if (!int.TryParse(identifier, out i) || i < 0 || i >= sites.Count) {
				return null;
			}
			int id = sites[i].algorithmID;
			if (id < 0 || id >= cells.Count || cells[id].halfEdges.Count == 0) {
				return null;
			}
			return cells[id];
		}
	}
}
