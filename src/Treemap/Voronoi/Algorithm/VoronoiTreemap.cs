using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Evrerel.Lib;
using Treemap.Voronoi.DataStructures;

namespace Treemap.Voronoi.Algorithm
{
	public class VoronoiTreemap
	{
		public VoronoiTreemap(DoubleTree attributeTree, List<double> boundary, double eThreshold, int maxIter) { }
		public List<double> Boundary { get; set; }
		public PolygonTree currentPolygonTree { get; set; }
		public DoubleTree currentAttrTree { get; set; }
		public Dictionary<string, VoronoiTreemapSingleLayer> layers { get; set; }
		public void Compute(out bool done, float frameLimit) { done = true; }
		public void RemoveNode(string identifier) { }
		public bool UpdateAttribute(string identifier, float newAttribute) => default;
	}
}
