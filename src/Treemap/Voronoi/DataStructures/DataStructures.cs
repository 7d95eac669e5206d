/*
 * Holds the parts of a triangulated mesh: each Edge joins two DualSite points and can refer to the
 * TriangularFace beside it and to a following Edge, so a face's edges can be chained. A DualSite
 * stores a 3D coordinate, the Site it came from and a Visited flag that starts false.
 */
using UnityEngine;
using Evrerel.Lib;

namespace Treemap.Voronoi.DataStructures
{
	public class Edge
	{
		public Edge(DualSite v0, DualSite v1)
		{
			Vertex0 = v0;
			Vertex1 = v1;
		}
		public DualSite Vertex0 { get; set; } // origin of the edge
		public DualSite Vertex1 { get; set; } // destination of the edge
		public TriangularFace NeighborFace { get; set; }
		public Edge NextEdge { get; set; } 
        public void SetFace(TriangularFace f)
		{
			NeighborFace = f;
		}

        /// <summary>
        /// Treats the edge as undirected, so (a, b) also matches (b, a). DualSite declares no ==
        /// operator, so this compares references: two sites at the same coordinate do not match.
        /// </summary>
        public bool EqualEdge(DualSite v0, DualSite v1)
        {
            if((Vertex0 == v0 && Vertex1 == v1) || (Vertex1 == v0 && Vertex0 == v1))
            {
                return true;
            }
            return false;
        }

    }

    public class DualSite
    {
        public DualSite() : this(0, 0, 0) { }

        public DualSite(double _x, double _y, double _z)
        {
            Coordinate = new Vector3D(_x, _y, _z);
            Visited = false;
        }

        public DualSite(double _x, double _y, double _z, Site _originalSite) : this(_x,_y,_z)
        {
            OriginalSite = _originalSite;
        }
        public Vector3D Coordinate { get; set; }
        public Site OriginalSite { get; set; }
        public bool Visited { get; set; }
    }
}
