/*
 * Owns the scene's Chunk objects, stored by identifier string and parented under this object.
 * Chunks are built either from a Voronoi graph, with each site's index as its identifier, or
 * recursively from a treemap's polygon and attribute trees, where each chunk gets a Weighted
 * component whose changes are pushed back into the treemap. The later Modify calls reshape
 * existing meshes, and the treemap pass also destroys chunks whose identifiers no longer appear.
 * Awake must load the chunk prefab before any Create call, and each Create call first destroys
 * every existing chunk.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Treemap.Voronoi;
using Treemap.Voronoi.Algorithm;
using Evrerel.Lib;

public class ChunkManager : MonoBehaviour {
	/// <summary>
	/// Dictionary.Add throws on a duplicate key, so identifiers must be unique within one build.
	/// </summary>
	private Dictionary<string, Chunk> dChunks = new Dictionary<string, Chunk>();

	private GameObject chunkObj;
	public GameplayScene gameplayScene;
	private GameObject ChunkTemplate;
	private FieldGenerator field;
    public float BzdynkCoef = 0.25f;
    public float BzdynkTimeLimit = 0.35f;
    public float DeleteTimeLimit = 0.5f;
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake() {
		ChunkTemplate = (GameObject) Resources.Load("Prefabs/Chunk");
		field = gameObject.GetComponent<FieldGenerator>();
	}
	
	/// <summary>
	/// Creates the chunks for graph a.
	/// </summary>
	/// <param name="graph">Graph.</param>
	public void CreateChunksForGraph(Voronoi.VoronoiGraph graph) {
		DestroyChunks();

		if(graph == null) { return; }

		for(int i = 0; i < graph.sites.Count; i++) {
			// The chunk identifier is the loop index, not the cell's ID.
			// ModifyChunksForPowerDiagram relies on this by parsing identifiers back into site
			// indices.
			Voronoi.Cell cell = graph.cells[graph.sites[i].algorithmID];
			
			GameObject goChunk = Instantiate(ChunkTemplate, new Vector3(0,0,0), Quaternion.identity) as GameObject;
			Chunk chunk = goChunk.GetComponent<Chunk>();
			Debug.Log( "graph.sites.Count = " + graph.sites.Count );
			AddChunkToDictionary(chunk, (i.ToString()));
			chunk.ModifyMeshForCell(cell);
		}
	}

    private void AddChunkToDictionary(Chunk chunk, string identifier){
        
        // Setting Identifier also renames the GameObject to "Chunk " plus the identifier.
        chunk.transform.parent = transform;
        chunk.transform.localPosition = Vector3.zero;
        chunk.manager = this;
        chunk.Identifier = identifier;
        dChunks.Add(chunk.Identifier, chunk);
    }

	/// <summary>
	/// Creates the chunks for treemap.
	/// </summary>
	/// <param name="vtm">Vtm.</param>
	public void CreateChunksForTreemap(Treemap.Voronoi.VoronoiTreemapManager vtm) {
        DestroyChunks();
        if (vtm == null || vtm.treemap == null)   return;

		// The polygon tree and the attribute tree are walked in parallel. Child i of a polygon
		// node must correspond to child i of its attribute node.
		AddChunkTreeForNode(vtm, vtm.GetRootPolygon(), vtm.GetRootAttribute() );
        ModifyChunksForNode( vtm.GetRootPolygon() );
    }

    /// <summary>
    /// Adds the chunk tree for node recursively.
    /// </summary>
    /// <param name="vtm">Vtm.</param>
    /// <param name="node">Node.</param>
    /// <param name="attr">Attr.</param>
    private void AddChunkTreeForNode(Treemap.Voronoi.VoronoiTreemapManager vtm, Treemap.Voronoi.DataStructures.PolygonNode node, Treemap.Voronoi.DataStructures.DoubleNode attr) {
        GameObject goChunk = Instantiate(ChunkTemplate, new Vector3(0,0,0), Quaternion.identity) as GameObject;
        Chunk chunk = goChunk.GetComponent<Chunk>();

        Weighted weightedChunk = goChunk.AddComponent(typeof(Weighted)) as Weighted;
        Debug.Log( "node.Identifier = <color=green>" + node.Identifier + "</color>" );

        AddChunkToDictionary(chunk, node.Identifier);

        weightedChunk.SetWeight( (float)attr.NodeValue );
        // The closure captures this chunk and its Weighted component. Each weight change rewrites
        // the node's attribute in the treemap and, if a FieldGenerator exists, sets its
        // updateWeightedTree flag.
        weightedChunk.WeightChanged += (obj) => {

            vtm.UpdateAttributeForNode( chunk.Identifier, weightedChunk.Weight );
            if ( field ) {
                field.updateWeightedTree = true;
            }
        };

        for (int i = 0; i < node.Children.Count; i++) {
            AddChunkTreeForNode(vtm, node.Children[i], attr.Children[i]);
        }
        chunk.nodeValue = attr.NodeValue;

        // Only leaves keep their number overlays. Parents are hidden, and a leaf that draws number
        // 0 from the scene is hidden the same way.
        if ( node.Children.Count > 0 ) {//Исключая номера у родительских полигонов.
            Destroy( chunk.chunkAdditions.gameObject );
            goChunk.SetActive( false );
        } else if ( gameplayScene != null && chunk.isActiveAndEnabled ) {
            int newNumber = gameplayScene.getNextAvailableNumber();
            Debug.Log( "<color=white>pick number " + newNumber + "</color>" );
            chunk.chunkAdditions.chunkNumber.setNumber( newNumber );
            if ( newNumber == 0 ) {
                Destroy( chunk.chunkAdditions.gameObject );
                goChunk.SetActive( false );
            }
        }                     
    }

    private bool ModificationStarted = false;
    private List<string> modifiedPolygons = new List<string>();
    public void ModifyChunksForNode(Treemap.Voronoi.DataStructures.PolygonNode poly) {

        // Only the outermost call clears and finally processes the shared list, so recursive calls
        // all add to one set of visited identifiers. Hidden chunks still count as visited even
        // though ModifyMeshForPolygon returns early for them, so hidden parents are not destroyed
        // here.
        bool isTop = !ModificationStarted;
        if (isTop) {
            ModificationStarted = true;
            modifiedPolygons.Clear();
        }

        if (dChunks.ContainsKey(poly.Identifier)) {
            dChunks[poly.Identifier].ModifyMeshForPolygon(poly.NodeValue, true);
            modifiedPolygons.Add(poly.Identifier);
        }

        foreach (var child in poly.Children) {
            ModifyChunksForNode(child);
        }
        // Chunks not visited in this pass are gone from the tree and are destroyed. The scene, if
        // one is assigned, is told before DestroyImmediate while the chunk still exists. Keys are
        // removed after the loop because removing from a Dictionary during enumeration throws.
        if (isTop) { // Последний заход, конец рекурсии
            ModificationStarted = false;
            List<string> keysToDel = new List<string>();
            foreach ( string key in dChunks.Keys )
            {
                if (!modifiedPolygons.Contains(key)){
                    Debug.Log( "Destroing " + key + "    " + Time.time );
                    Chunk toRem = dChunks[key];
                    keysToDel.Add( key );
                    toRem.ClearMesh();
                    if ( gameplayScene != null ) gameplayScene.chunkDestroyed( toRem );
                    DestroyImmediate( toRem.gameObject );
                }
            }

            foreach ( var key in keysToDel ) {
                dChunks.Remove( key );
            }
            modifiedPolygons.Clear();
        }
    }

	/// <summary>
	/// Modifiedy the chunks for an graph.
	/// </summary>
	/// <param name="graph">Graph.</param>
	public void ModifyChunksForGraph(Voronoi.VoronoiGraph graph) {
		// A chunk whose identifier has no cell in the graph is deactivated rather than destroyed,
		// so it can reappear in a later graph.
		foreach(Chunk c in dChunks.Values) {
			Voronoi.Cell cell = graph.GetCell(c.Identifier);
            GameObject childGameObject = c.gameObject;

			if(cell == null) {
				if(childGameObject.activeSelf) {
                    childGameObject.SetActive( false );
				}
			}
			else {
				if(!childGameObject.activeSelf) {
					childGameObject.SetActive(true);
				}
				
				c.ModifyMeshForCell(cell);
			}
		}
	}

	/// <summary>
	/// Modifiedy the chunks for a power diagram.
	/// </summary>
	/// <param name="pd">Pd.</param>
	public void ModifyChunksForPowerDiagram(PowerDiagram pd) {
		foreach(Chunk c in dChunks.Values) {
			Treemap.Voronoi.DataStructures.Polygon p =
				pd.Sites[Convert.ToInt32(c.Identifier)].ClipPolygon;
			
			c.ModifyMeshForPolygon(p, true);
		}
	}

	/// <summary>
	/// Gets the chunk by point.
	/// </summary>
	/// <returns>The chunk by point.</returns>
	/// <param name="p">P.</param>
	public Chunk GetChunkByPoint(Vector2D p) {
		// Returns the first match in dictionary enumeration order, or null. A chunk whose polygon
		// is still null never matches.
		foreach(Chunk c in dChunks.Values) {
			if(c.IsPointInChunk(p)) {
				return c;
			}
		}
		
		return null;
	}

	/// <summary>
	/// Destroies ánd releases memory used by the chunk.
	/// </summary>
	private void DestroyChunks() {
		foreach(Chunk c in dChunks.Values) {
			c.ClearMesh ();
			// DestroyImmediate removes the objects at once rather than at the end of the frame,
			// before replacement chunks are instantiated.
			DestroyImmediate (c.gameObject);
		}
		
		dChunks.Clear();
		Resources.UnloadUnusedAssets ();
	}

	public void setScaleFactor( float scaleFactor = 1.0f ) {
        foreach ( var chunk in dChunks.Values ) {
            chunk.chunkAdditions.scaleFactor = Vector2.one * scaleFactor;
        }
	}

    /// <summary>
    /// Returns the live dictionary, so changes made by the caller change the manager's own set of
    /// chunks.
    /// </summary>
    public Dictionary<string, Chunk> chunks() {
        return dChunks;
    }

    public bool IsAnimation
    {
        get
        {
            bool isAnim = false;
            // True if any chunk's Weighted component is animating. Chunks without a Weighted
            // component count as not animating.
            foreach ( var chunk in dChunks.Values )
            {
                isAnim |= chunk.weighted != null && chunk.weighted.IsAnimation;
            }

            return isAnim;
        }
    }

    void Start() {

    }
	
	void Update() {
	}
}
