using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Voronoi
{
	public class HalfEdge
	{
		public Point GetStartPoint() => default;
		public Point GetEndPoint() => default;
	}
}
