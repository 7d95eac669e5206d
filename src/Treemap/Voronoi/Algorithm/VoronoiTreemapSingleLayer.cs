using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Evrerel.Lib;
using Treemap.Voronoi.DataStructures;

namespace Treemap.Voronoi.Algorithm
{
	public class VoronoiTreemapSingleLayer
	{
		public List<Site> Sites { get; set; }
	}
}
