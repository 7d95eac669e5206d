using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Voronoi
{
	public class FortuneVoronoi
	{
		public VoronoiGraph graph;
		public void UpdateSitesForTest(float time) { }
	}
}
