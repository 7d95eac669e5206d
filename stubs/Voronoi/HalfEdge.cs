// Stand-in for the outside Fortune Voronoi library (namespace Voronoi): one side of a cell, running
// counter-clockwise around the cell's site.
namespace Voronoi
{
	public class HalfEdge
	{
		private Point start;
		private Point end;

		public HalfEdge(Point start, Point end)
		{
			this.start = start;
			this.end = end;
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
