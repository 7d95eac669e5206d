// Stand-in for the outside Fortune Voronoi library (namespace Voronoi): its point type, a site or a
// cell corner in the plane; algorithmID is the site's index into VoronoiGraph.cells.
using UnityEngine;

namespace Voronoi
{
	public class Point
	{
		public float x;
		public float y;
		public int algorithmID;

		public Point(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		/// <summary>The point on the field plane: (x, 0, y), as the gizmos draw the sites.</summary>
		public Vector3 ToVector3()
		{
			return new Vector3(x, 0, y);
		}
	}
}
