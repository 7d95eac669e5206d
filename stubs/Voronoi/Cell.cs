using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Voronoi
{
	public class Cell
	{
		public Point site;
		public List<HalfEdge> halfEdges;
	}
}
