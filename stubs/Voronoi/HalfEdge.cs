// Stand-in for the outside Fortune Voronoi library (namespace Voronoi): one side of a cell, running
// counter-clockwise around the cell's site; neighbour is the site across it (null on the box border).
namespace Voronoi
{
	public class HalfEdge
	{
		private Point start;
		private Point end;
		public Point neighbour;

		public HalfEdge(Point start, Point end, Point neighbour)
		{
			this.start = start;
			this.end = end;
			this.neighbour = neighbour;
		}

		public Point GetStartPoint()
		{
			return start;
		}

		public Point GetEndPoint()
		{
			return end;
		}
	}
}
