using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Evrerel.Lib;
using Treemap.Voronoi.DataStructures;

namespace Treemap.Voronoi.DataStructures
{
	public class Polygon
	{
		public List<Vector2D> Vertices { get; set; }
		public Vector2D GetCentroid() => default;
		public bool IsInPolygon(Vector2D p) => default;
		public string PolygonString() => default;
	}
}
