// A weighted site of the power diagram: its position, its power weight (squared radius) and the cell
// it got when the diagram was last computed (clipped to the diagram's outline; null when empty).
using Evrerel.Lib;

namespace Treemap.Voronoi.DataStructures
{
	public class Site
	{
		public Site(Vector2D location, double weight)
		{
			Location = location;
			Weight = weight;
		}

		public Vector2D Location { get; set; }
		public double Weight { get; set; }
		public Polygon ClipPolygon { get; set; }

		/// <summary>
		/// The site lifted onto the paraboloid: (x, y, x²+y²-w). Power bisectors are read off the lifted points.
		/// </summary>
		public DualSite Lift()
		{
			return new DualSite(Location.x, Location.y, Location.x * Location.x + Location.y * Location.y - Weight, this);
		}
	}
}
