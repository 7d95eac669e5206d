using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Voronoi
{
	public class VoronoiGraph
	{
		public List<Point> sites;
		public List<Cell> cells;
		public Cell GetCell(string identifier) => default;
	}
}
