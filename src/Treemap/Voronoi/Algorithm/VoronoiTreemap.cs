// The Voronoi treemap: splits the boundary polygon among the attribute tree's nodes, each inner
// node's children taking cells of its polygon (power diagram) whose areas follow their attributes.
// Compute works through the layers top-down, one iteration at a time, within a time budget per call.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Evrerel.Lib;
using Treemap.Voronoi.DataStructures;

namespace Treemap.Voronoi.Algorithm
{
	public class VoronoiTreemap
	{
		/// <summary>
		/// Each layer is refined until its largest relative area error is below eThreshold times this,
		/// so that errors multiplied down nested layers still stay within eThreshold.
		/// </summary>
		private const double FineFactor = 0.1;

		private double eThreshold;
		private int maxIter;
		private Random random;
		private List<double> boundary;
		private List<VoronoiTreemapSingleLayer> work = new List<VoronoiTreemapSingleLayer>();
		private int workIndex;
		private bool dirty = true;

		public VoronoiTreemap(DoubleTree attributeTree, List<double> boundary, double eThreshold, int maxIter)
			: this(attributeTree, boundary, eThreshold, maxIter, new Random(0))
		{
		}

		/// <summary>
		/// random places the first sites (the default constructor seeds it with 0, so a layout repeats).
		/// </summary>
		public VoronoiTreemap(DoubleTree attributeTree, List<double> boundary, double eThreshold, int maxIter, Random random)
		{
			this.eThreshold = eThreshold;
			this.maxIter = maxIter;
			this.random = random;
			currentAttrTree = attributeTree;
			currentPolygonTree = new PolygonTree(Polygon.FromPairs(boundary));
			currentPolygonTree.Root.Identifier = attributeTree.Root.Identifier;
			layers = new Dictionary<string, VoronoiTreemapSingleLayer>();
			this.boundary = boundary;
			BuildLayers(currentPolygonTree.Root, attributeTree.Root);
		}

		/// <summary>The outline as x,y pairs; setting it starts the layout over inside the new outline.</summary>
		public List<double> Boundary {
			get { return boundary; }
			set {
				boundary = value;
				Polygon old = currentPolygonTree.Root.NodeValue;
				Polygon now = Polygon.FromPairs(value);
				currentPolygonTree.Root.NodeValue = now;
				VoronoiTreemapSingleLayer root;
				if (layers.TryGetValue(currentPolygonTree.Root.Identifier, out root)) {
					root.MapSites(old, now);
				}
				dirty = true;
			}
		}
		public PolygonTree currentPolygonTree { get; set; }
		public DoubleTree currentAttrTree { get; set; }
		public Dictionary<string, VoronoiTreemapSingleLayer> layers { get; set; }

		private void BuildLayers(PolygonNode pnode, DoubleNode anode)
		{
			if (anode.Children.Count == 0) {
				return;
			}
			foreach (DoubleNode ach in anode.Children) {
				PolygonNode pch = new PolygonNode(null);
				pnode.AddChild(pch);
				pch.Identifier = ach.Identifier;
			}
			layers[anode.Identifier] = new VoronoiTreemapSingleLayer(pnode, anode, random);
			if (pnode.NodeValue != null && anode.Children.Count == 1) {
				pnode.Children[0].NodeValue = pnode.NodeValue;
			}
			for (int i = 0; i < anode.Children.Count; i++) {
				BuildLayers(pnode.Children[i], anode.Children[i]);
			}
		}

		/// <summary>
		/// Works on the layout: every layer, parents first, iterates until its cells' areas match its
		/// children's attributes or maxIter is reached. frameLimit 0 does all the work in this call;
		/// otherwise the call stops after the iteration that passes frameLimit microseconds and done
		/// stays false until a later call finishes.
		/// </summary>
		public void Compute(out bool done, float frameLimit)
		{
			Stopwatch watch = Stopwatch.StartNew();
			if (dirty) {
				dirty = false;
				work.Clear();
				CollectLayers(currentPolygonTree.Root, work);
				foreach (VoronoiTreemapSingleLayer l in work) {
					l.Reset();
				}
				workIndex = 0;
			}
			while (workIndex < work.Count) {
				VoronoiTreemapSingleLayer layer = work[workIndex];
				if (layer.PolygonNode.NodeValue == null) {
					workIndex++;
					continue;
				}
				if (layer.Converged || layer.Iterations >= maxIter) {
					workIndex++;
					continue;
				}
				layer.Iterate(eThreshold, eThreshold * FineFactor);
				if (frameLimit > 0 && watch.Elapsed.TotalMilliseconds * 1000 >= frameLimit) {
					break;
				}
			}
			done = workIndex >= work.Count;
		}

		private void CollectLayers(PolygonNode node, List<VoronoiTreemapSingleLayer> into)
		{
			// breadth-first, so every layer comes after the layer that cuts its outline
			Queue<PolygonNode> queue = new Queue<PolygonNode>();
			queue.Enqueue(node);
			while (queue.Count > 0) {
				PolygonNode p = queue.Dequeue();
				VoronoiTreemapSingleLayer layer;
				if (layers.TryGetValue(p.Identifier, out layer)) {
					into.Add(layer);
				}
				foreach (PolygonNode ch in p.Children) {
					queue.Enqueue(ch);
				}
			}
		}

		/// <summary>
		/// Gives the node a new attribute and brings its ancestors' sums up to date. A zero (or negative)
		/// attribute removes the node, and any ancestor left without children. Returns false when the
		/// node is unknown or was removed (attribute zero), true when it holds the new, non-zero attribute.
		/// </summary>
		public bool UpdateAttribute(string identifier, float newAttribute)
		{
			List<DoubleNode> path = FindPath(currentAttrTree.Root, identifier);
			if (path == null) {
				return false;
			}
			if (newAttribute <= 0) {
				// remove the node and every ancestor that is left empty (never the root)
				int k = path.Count - 1;
				while (k > 0) {
					RemoveNode(path[k].Identifier);
					if (path[k - 1].Children.Count > 0) {
						break;
					}
					k--;
				}
				SumUp(path, Math.Max(k - 1, 0));
				dirty = true;
				return false;
			}
			DoubleNode node = path[path.Count - 1];
			if (node.NodeValue != newAttribute) {
				node.NodeValue = newAttribute;
				SumUp(path, path.Count - 2);
				dirty = true;
			}
			return true;
		}

		private static void SumUp(List<DoubleNode> path, int from)
		{
			for (int i = from; i >= 0; i--) {
				double sum = 0;
				foreach (DoubleNode ch in path[i].Children) {
					sum += ch.NodeValue;
				}
				path[i].NodeValue = sum;
			}
		}

		/// <summary>
		/// Removes the node and its subtree from the attribute tree, the polygon tree and its parent's layer.
		/// Ancestors are left as they are (the caller sums them up).
		/// </summary>
		public void RemoveNode(string identifier)
		{
			List<DoubleNode> path = FindPath(currentAttrTree.Root, identifier);
			if (path == null || path.Count < 2) {
				return;
			}
			DoubleNode parent = path[path.Count - 2];
			int index = parent.Children.IndexOf(path[path.Count - 1]);
			parent.Children.RemoveAt(index);
			PolygonNode pparent = FindPolygon(currentPolygonTree.Root, parent.Identifier);
			if (pparent != null && index < pparent.Children.Count) {
				pparent.Children.RemoveAt(index);
			}
			VoronoiTreemapSingleLayer layer;
			if (layers.TryGetValue(parent.Identifier, out layer)) {
				if (index < layer.Sites.Count) {
					layer.RemoveSite(index);
				}
				if (parent.Children.Count == 0) {
					layers.Remove(parent.Identifier);
				}
			}
			List<string> gone = new List<string>();
			foreach (string key in layers.Keys) {
				if (key == identifier || key.StartsWith(identifier + "_", StringComparison.Ordinal)) {
					gone.Add(key);
				}
			}
			foreach (string key in gone) {
				layers.Remove(key);
			}
			dirty = true;
		}

		private static List<DoubleNode> FindPath(DoubleNode node, string identifier)
		{
			if (node.Identifier == identifier) {
				return new List<DoubleNode> { node };
			}
			if (identifier == null || !identifier.StartsWith(node.Identifier + "_", StringComparison.Ordinal)) {
				return null;
			}
			foreach (DoubleNode ch in node.Children) {
				List<DoubleNode> path = FindPath(ch, identifier);
				if (path != null) {
					path.Insert(0, node);
					return path;
				}
			}
			return null;
		}

		private static PolygonNode FindPolygon(PolygonNode node, string identifier)
		{
			if (node.Identifier == identifier) {
				return node;
			}
			foreach (PolygonNode ch in node.Children) {
				if (ch.Identifier == identifier || identifier.StartsWith(ch.Identifier + "_", StringComparison.Ordinal)) {
					PolygonNode found = FindPolygon(ch, identifier);
					if (found != null) {
						return found;
					}
				}
			}
			return null;
		}
	}
}
