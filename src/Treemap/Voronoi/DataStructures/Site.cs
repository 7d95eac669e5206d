using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Evrerel.Lib;
using Treemap.Voronoi.DataStructures;

namespace Treemap.Voronoi.DataStructures
{
	public class Site
	{
		public Vector2D Location { get; set; }
		public Polygon ClipPolygon { get; set; }
	}
}
