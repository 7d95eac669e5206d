/*
 * Builds a level's field in the gameplay scene and checks both the Voronoi treemap and the chunks
 * made from it. MakeField must run first: it starts the game, fixes the random seed, sets the
 * level config and prepares the field. Shown, Leaves and AssertPartition are the shared checks:
 * active chunks, leaf pairs from the polygon and weight trees walked together, and a grid test
 * that leaves tile the boundary with areas matching their weights. Other tests use the treemap
 * manager, the Fortune graph and PolygonModifier directly, without a scene. A loop over field
 * types calls Restart between rounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evrerel.Lib;
using Treemap.Voronoi;
using Treemap.Voronoi.DataStructures;
using UnityEngine;
using Xunit;

/// <summary>
/// The field: the Voronoi treemap that FieldGenerator builds for a level and the chunks ChunkManager makes of it.
/// </summary>
public class FieldTests : GameTest
{
	/// <summary>
	/// Valid only after StartGame has loaded Main, so each use comes after MakeField.
	/// </summary>
	static FieldGenerator field => scene.field;

	// The gameplay scene of the GAMEPLAY layout in Main, its field prepared for a level as LegendScene does.
	void MakeField(FieldGenerator.FieldType type, int cuts, int numbers)
	{
		StartGame(0.1f);
		// Reseeded after the scene has loaded, so prepareField makes the same random draws on
		// every run.
		UnityEngine.Random.InitState(7);
		GameLevelConfig config = new GameLevelConfig { fieldType = type, maxCuts = cuts };
		// Both the default and the current count are set, so the module starts with exactly
		// `numbers` chunks.
		config.module.numbersCountDefault = config.module.numbersCount = numbers;
		config.module.gameplayScene = scene;
		scene.levelConfig = config;
		scene.prepareField();
		// One frame runs before the active chunks are collected into scene.chunks, in the chunk
		// manager's dictionary order.
		Host.Step();
		scene.chunks = Shown().ToList();
	}

	static IEnumerable<Chunk> Shown()
	{
		// chunks() also holds inactive chunks, and these are left out.
		return field.chunkManager.chunks().Values.Where(c => c.isActiveAndEnabled);
	}

	/// <summary>
	/// Walks the polygon and weight trees in lockstep, asserting at each node that identifiers and
	/// child counts match. It yields the leaf pairs depth-first: a root with two children of two
	/// leaves each gives four pairs.
	/// </summary>
	static IEnumerable<(PolygonNode p, DoubleNode a)> Leaves(PolygonNode p, DoubleNode a)
	{
		Assert.Equal(p.Identifier, a.Identifier);
		Assert.Equal(a.Children.Count, p.Children.Count);
		if (a.Children.Count == 0) {
			return new[] { (p, a) };
		}
		return p.Children.Zip(a.Children, (pc, ac) => Leaves(pc, ac)).SelectMany(l => l);
	}

	// Every sample point of the boundary lies in exactly one leaf polygon; leaf areas follow the weights.
	static void AssertPartition(VoronoiTreemapManager vtm, double threshold)
	{
		List<double> b = vtm.treemap.Boundary;
		// Boundary is a flat x,y list of an axis-aligned rectangle from its first corner. For
		// {-10,-10,10,-10,10,10,-10,10}, b[2]-b[0] = 20 and b[5]-b[1] = 20.
		double w = b[2] - b[0], h = b[5] - b[1];
		var leaves = Leaves(vtm.GetRootPolygon(), vtm.GetRootAttribute()).ToList();
		// Samples the centres of a 20 by 20 grid; with w = 20, x runs -9.5, -8.5, … 9.5.
		for (double x = b[0] + w / 40; x < b[2]; x += w / 20) {
			for (double y = b[1] + h / 40; y < b[5]; y += h / 20) {
				// Exactly one containing leaf means no gap and no overlap at any sample point.
				Assert.Equal(1, leaves.Count(l => l.p.NodeValue.IsInPolygon(new Vector2D(x, y))));
			}
		}
		foreach (var l in leaves) {
			Assert.All(l.p.NodeValue.Vertices, v => Assert.True(v.x >= b[0] - 1e-6 && v.x <= b[2] + 1e-6 && v.y >= b[1] - 1e-6 && v.y <= b[5] + 1e-6));
			// The leaf's share of the boundary area. With area 400 and weight 1 of a root of 4,
			// the target is 100, and a threshold of 0.1 accepts 90 to 110.
			double target = w * h * l.a.NodeValue / vtm.GetRootAttribute().NodeValue;
			Assert.InRange(l.p.NodeValue.GetArea() / target, 1 - threshold, 1 + threshold);
		}
	}

	[Fact]
	public void EachFieldTypeCutsTheBoundaryIntoAFullNumberedField()
	{
		// Restart at the end of each round clears the host, so the next MakeField starts fresh.
		foreach (FieldGenerator.FieldType type in Enum.GetValues(typeof(FieldGenerator.FieldType))) {
			MakeField(type, 2, 12);
			AssertPartition(field.treeMapManager, 0.1);
			// Each number once, on a chunk whose mesh is built around the chunk's centre in the Gameplay layer.
			Assert.Equal(Enumerable.Range(1, 12), Shown().Select(c => c.number).OrderBy(n => n));
			foreach (Chunk c in Shown()) {
				Assert.Equal("Chunk " + c.Identifier + "  -  " + c.number, c.name);
				Assert.Equal(c.chunkAdditions.chunkNumber.numMesh.text, c.number.ToString());
				// The world position is the treemap centroid scaled by 5, checked to two decimals.
				Assert.Equal(c.polygon.GetCentroid().x * 5, c.transform.position.x, 2);
				Assert.True(c.mesh.vertices.Length >= 3);
				Assert.Same(c, field.chunkManager.GetChunkByPoint(c.polygon.GetCentroid()));
			}
			// One unit above the boundary's top edge lies in no chunk.
			Assert.Null(field.chunkManager.GetChunkByPoint(new Vector2D(0, field.treeMapManager.treemap.Boundary[5] + 1)));
			Restart();
		}
	}

	[Fact]
	public void NewBordersReshapeTheFieldsBoundaryFromTheScreen()
	{
		MakeField(FieldGenerator.FieldType.Cuts, 1, 3);
		List<double> before = new List<double>(field.treeMapManager.treemap.Boundary);
		field.fieldBorders += new Vector2(50, 0);
		List<double> after = field.treeMapManager.treemap.Boundary;
		// Adding 50 to the borders' x moves the right edge 10 treemap units inward and leaves the
		// top edge unchanged.
		Assert.Equal(before[2] - 10, after[2], 6);
		Assert.Equal(before[5], after[5], 6);
	}

	[Fact]
	public void ChunksAreMadeAndMovedForAVoronoiGraph()
	{
		MakeField(FieldGenerator.FieldType.Cuts, 1, 3);
		Voronoi.FortuneVoronoi voronoi = new Voronoi.FortuneVoronoi();
		// Three sites in a 40 by 40 box give three cells, and the chunks are keyed "0", "1" and
		// "2".
		voronoi.Compute(new List<Voronoi.Point> { new Voronoi.Point(10, 10), new Voronoi.Point(30, 10), new Voronoi.Point(20, 30) }, 0, 0, 40, 40);
		field.chunkManager.CreateChunksForGraph(voronoi.graph);
		Dictionary<string, Chunk> chunks = field.chunkManager.chunks();
		Assert.Equal(new[] { "0", "1", "2" }, chunks.Keys.OrderBy(k => k));
		Vector3[] before = chunks["0"].mesh.vertices;
		// The mesh has one vertex more than the cell has half-edges: four half-edges give five
		// vertices.
		Assert.Equal(voronoi.graph.cells[0].halfEdges.Count + 1, before.Length);
		voronoi.UpdateSitesForTest(1);
		// The existing chunk's mesh is changed in place, so the dictionary entry read earlier
		// shows the moved vertex.
		field.chunkManager.ModifyChunksForGraph(voronoi.graph);
		Assert.NotEqual(before[0], chunks["0"].mesh.vertices[0]);
	}

	[Fact]
	public void BzdynkSwellsAChunkAndDeleteGivesItsRoomToTheNeighbours()
	{
		MakeField(FieldGenerator.FieldType.Cuts, 1, 6);
		Chunk chunk = scene.chunks[2];
		string id = chunk.Identifier;
		List<Chunk> others = scene.chunks.Where(c => c != chunk).ToList();
		double area = chunk.polygon.GetArea();
		// The shadow is attached by hand so the test can follow its position and scale.
		GameObject shadow = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/ChunkShadow"));
		chunk.chunkAdditions.shadow = shadow.GetComponent<ChunkShadowScript>();
		chunk.chunkAdditions.shadow.parentChunk = chunk;
		chunk.chunkAdditions.shadow.mesh = chunk.mesh;

		GameplayScene.Bzdynk(chunk.gameObject);
		Host.Run(0.15f);
		// Bzdynk drives the weight above its target; after 0.15 s the area is already more than 5%
		// larger.
		Assert.True(chunk.weighted.Weight > chunk.weighted.TargetWeight);
		Assert.True(chunk.polygon.GetArea() > area * 1.05);
		Host.Run(0.5f);
		Assert.False(chunk.weighted.IsAnimation);
		Assert.InRange(chunk.polygon.GetArea() / area, 0.95, 1.05);
		// Vector3.back * 10 puts the shadow 10 units further back on z than the chunk, within 5
		// units.
		Assert.Equal(chunk.transform.localPosition + Vector3.back * 10, shadow.transform.localPosition, new ToleranceComparer(5));

		// SetWeight cancels a running delete: the chunk keeps the weight it is given.
		chunk.weighted.Delete();
		Host.Run(0.1f);
		chunk.weighted.SetWeight(chunk.weighted.TargetWeight);
		Host.Run(0.6f);
		Assert.False(chunk.weighted.IsAnimation);
		Assert.Equal(chunk.weighted.TargetWeight, chunk.weighted.Weight);
		// Unity's overloaded == reports a destroyed object as null, so this checks the chunk still
		// exists.
		Assert.True(chunk != null);

		double othersArea = others.Sum(c => c.polygon.GetArea());
		GameplayScene.Delete(chunk.gameObject);
		Host.Run(0.2f);
		Assert.True(chunk.weighted.Weight < chunk.weighted.TargetWeight);
		Host.Run(0.5f);
		// Same overloaded comparison: the chunk object was destroyed after the weight fell.
		Assert.True(chunk == null);
		Assert.DoesNotContain(chunk, scene.chunks);
		Assert.Contains(log, l => l.StartsWith("Destroing " + id + " "));
		Assert.True(shadow.transform.localScale.x < 0.05f, "shadow " + shadow.transform.localScale);
		Assert.Equal(5, field.chunkManager.chunks().Count(c => c.Value.isActiveAndEnabled));
		// The neighbours together gain at least 90% of the deleted chunk's area.
		Assert.True(others.Sum(c => c.polygon.GetArea()) > othersArea + area * 0.9);
		AssertPartition(field.treeMapManager, 0.1);
	}

	[Fact]
	public void ChunkOutlineIsTheShrunkRoundedPolygon()
	{
		MakeField(FieldGenerator.FieldType.Big, 1, 5);
		foreach (Chunk c in Shown()) {
			// The mesh lies 0.5 treemap units inside its polygon, with rounded corners (more points).
			Assert.True(c.mesh.vertices.Length > c.polygon.Vertices.Count);
			foreach (Vector3 v in c.mesh.vertices) {
				// Mesh vertices are local to the chunk, so the chunk position is added back and
				// the sum divided by 5 to reach treemap units.
				Vector2D p = new Vector2D((v.x + c.transform.position.x) / 5, (v.y + c.transform.position.y) / 5);
				Assert.True(c.polygon.IsInPolygon(p));
				List<Vector2D> pv = c.polygon.Vertices;
				for (int i = 0; i < pv.Count; i++) {
					Vector2D a = pv[i], e = pv[(i + 1) % pv.Count] - a;
					// The cross product over the edge length is the distance to the edge's line;
					// 0.49 checks the 0.5 inset with slack.
					Assert.True(Math.Abs((p - a).x * e.y - (p - a).y * e.x) / e.magnitude > 0.49);
				}
			}
		}

		var rect = new List<Vector2> { new Vector2(0, 0), new Vector2(10, 0), new Vector2(10, 4), new Vector2(0, 4) };
		PolygonModifier.Contraction(rect, 1);
		// Contracting the 10 by 4 rectangle by 1 moves every side inward by 1.
		Assert.Equal(new[] { new Vector2(1, 1), new Vector2(9, 1), new Vector2(9, 3), new Vector2(1, 3) }, rect, new ToleranceComparer(1e-4f));
		// Rounding keeps the sides and cuts every corner with an arc of that radius around the shrunk corner.
		rect = new List<Vector2> { new Vector2(0, 0), new Vector2(10, 0), new Vector2(10, 4), new Vector2(0, 4) };
		PolygonModifier.Rounding(rect, 1);
		// Four corners of nine points each.
		Assert.Equal(4 * 9, rect.Count);
		Assert.Contains(rect, v => Vector2.Distance(v, new Vector2(10, 1)) < 1e-4f);
		// Clamping gives the nearest point of the shrunk rectangle [1,9]×[1,3]; every point lies
		// within 1 of it.
		Assert.All(rect, v => Assert.True(Vector2.Distance(v, new Vector2(Mathf.Clamp(v.x, 1, 9), Mathf.Clamp(v.y, 1, 3))) <= 1.0001f));
		Assert.DoesNotContain(new Vector2(10, 4), rect);
		// Shrunk past its size, a polygon becomes its centroid.
		var triangle = new List<Vector2> { new Vector2(0, 0), new Vector2(8, 0), new Vector2(0, 2) };
		PolygonModifier.Contraction(triangle, 3);
		// The centroid is ((0+8+0)/3, (0+0+2)/3).
		Assert.Equal(new[] { new Vector2(8 / 3f, 2 / 3f) }, triangle, new ToleranceComparer(1e-4f));
		// and rounded by such a radius, too
		triangle = new List<Vector2> { new Vector2(0, 0), new Vector2(8, 0), new Vector2(0, 2) };
		PolygonModifier.Rounding(triangle, 3);
		Assert.Equal(new[] { new Vector2(8 / 3f, 2 / 3f) }, triangle, new ToleranceComparer(1e-4f));
	}

	[Fact]
	public void EachFieldTypeBuildsItsTree()
	{
		UnityEngine.Random.InitState(3);
		var boundary = new List<double> { -10, -10, 10, -10, 10, 10, -10, 10 };
		foreach (FieldGenerator.FieldType type in Enum.GetValues(typeof(FieldGenerator.FieldType))) {
			var vtm = new VoronoiTreemapManager(boundary);
			vtm.GenerateTree(30, 0.1, 50, type, 3);
			DoubleNode root = vtm.GetRootAttribute();
			var leaves = Leaves(vtm.GetRootPolygon(), root).Select(l => l.a).ToList();
			Assert.Equal(30, leaves.Count);
			// Inner nodes sum their leaves, so the root weight equals the leaf total.
			Assert.Equal(leaves.Sum(l => l.NodeValue), root.NodeValue, 6);
			// A root child that is itself a leaf counts 0.
			List<int> counts = root.Children.Select(c => c.Children.Count).ToList();
			switch (type) {
			case FieldGenerator.FieldType.Big:
				// three big cells of one leaf each, the first ten times the others, the rest small leaves of the root
				Assert.Equal(new[] { 1, 1, 1 }, counts.Take(3));
				Assert.InRange(root.Children[0].NodeValue, 6, 10);
				Assert.All(root.Children.Skip(1).Take(2), c => Assert.InRange(c.NodeValue, 0.55, 1.05));
				Assert.All(root.Children.Skip(3), c => Assert.InRange(c.NodeValue, 0.18, 0.22));
				break;
			case FieldGenerator.FieldType.Corners:
				// a chain of three nested nodes: each one holds the next and one leaf, the last holds the rest
				Assert.Equal(new[] { 2, 2, 28 }, new[] { root.Children[0].Children.Count, root.Children[0].Children[0].Children.Count, root.Children[0].Children[0].Children[0].Children.Count });
				Assert.Single(root.Children);
				break;
			case FieldGenerator.FieldType.Circles:
				// three clusters take the first two thirds of the numbers, the root the last third
				Assert.All(counts.Take(3), n => Assert.True(n > 0));
				// Ten root children after the three clusters, a third of the 30 numbers.
				Assert.Equal(10, counts.Skip(3).Count());
				break;
			default:
				Assert.Equal(new[] { 10, 10, 10 }, counts);
				break;
			}
		}
	}

	[Fact]
	public void AZeroWeightRemovesTheNodeAndAWeightChangeSumsUp()
	{
		var vtm = new VoronoiTreemapManager(new List<double> { -10, -10, 10, -10, 10, 10, -10, 10 });
		vtm.GenerateTree(4, 0.1, 50, FieldGenerator.FieldType.Cuts, 2);
		vtm.Compute();
		// Its chunks on a field that has no gameplay scene.
		ChunkManager manager = new GameObject("Field").AddComponent<ChunkManager>();
		manager.CreateChunksForTreemap(vtm);
		DoubleNode root = vtm.GetRootAttribute();
		DoubleNode leaf = root.Children[0].Children[1];
		vtm.UpdateAttributeForNode(leaf.Identifier, 3);
		// The parent's weight becomes 3 plus its other leaf, and the root's weight is the sum of
		// its children.
		Assert.Equal(3 + root.Children[0].Children[0].NodeValue, root.Children[0].NodeValue, 5);
		Assert.Equal(root.Children[0].NodeValue + root.Children[1].NodeValue, root.NodeValue, 5);

		vtm.UpdateAttributeForNode(leaf.Identifier, 0);
		// A zero weight removes the leaf from the weight tree, the polygon tree and the sites of
		// layer "0_0" alike.
		Assert.Single(root.Children[0].Children);
		Assert.Single(vtm.GetRootPolygon().Children[0].Children);
		Assert.Single(vtm.treemap.layers["0_0"].Sites);
		Assert.Equal(root.Children[0].Children[0].NodeValue, root.Children[0].NodeValue, 5);
		manager.ModifyChunksForNode(vtm.GetRootPolygon());
		// Modifying from the polygon root drops the chunk of the removed leaf.
		Assert.False(manager.chunks().ContainsKey(leaf.Identifier));
		// the last child gone, the emptied parent goes too
		vtm.UpdateAttributeForNode(root.Children[0].Children[0].Identifier, 0);
		Assert.Single(root.Children);
		Assert.False(vtm.treemap.layers.ContainsKey("0_0"));
		// The layout is recomputed after removal before the partition is checked again.
		vtm.Compute();
		AssertPartition(vtm, 0.1);
	}

	[Fact]
	public void LineIntersectedTellsHowTwoSegmentsMeet()
	{
		Vector2 x = Vector2.zero;
		// 2 means the segments cross within both, here at (2,2).
		Assert.Equal(2, PolygonModifier.LineIntersected(new Vector2(0, 0), new Vector2(4, 4), new Vector2(0, 4), new Vector2(4, 0), ref x));
		Assert.Equal(new Vector2(2, 2), x);
		// 1 means the lines meet outside the first segment, (0,0)-(1,1) stops short of (2,2), and
		// x still gets the meeting point.
		Assert.Equal(1, PolygonModifier.LineIntersected(new Vector2(0, 0), new Vector2(1, 1), new Vector2(0, 4), new Vector2(4, 0), ref x));
		Assert.Equal(new Vector2(2, 2), x);
		// 0 for parallel lines.
		Assert.Equal(0, PolygonModifier.LineIntersected(new Vector2(0, 0), new Vector2(4, 0), new Vector2(0, 1), new Vector2(4, 1), ref x));
		// the second segment inside the first on one line
		Assert.Equal(2, PolygonModifier.LineIntersected(new Vector2(0, 0), new Vector2(4, 0), new Vector2(1, 0), new Vector2(2, 0), ref x));
		// Collinear but disjoint segments give 0.
		Assert.Equal(0, PolygonModifier.LineIntersected(new Vector2(0, 0), new Vector2(1, 0), new Vector2(2, 0), new Vector2(3, 0), ref x));
	}

	sealed class ToleranceComparer : IEqualityComparer<Vector2>, IEqualityComparer<Vector3>
	{
		readonly float e;
		public ToleranceComparer(float e) { this.e = e; }
		public bool Equals(Vector2 a, Vector2 b) => Vector2.Distance(a, b) <= e;
		public bool Equals(Vector3 a, Vector3 b) => Vector3.Distance(a, b) <= e;
		/// <summary>
		/// Every value hashes alike, so the tolerant Equals alone decides each comparison.
		/// </summary>
		public int GetHashCode(Vector2 v) => 0;
		public int GetHashCode(Vector3 v) => 0;
	}
}
