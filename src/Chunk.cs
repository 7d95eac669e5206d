using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using Treemap.Voronoi.DataStructures;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class Chunk : MonoBehaviour {
	
	public ChunkManager manager;
	public Material material;
	public ChunkAdditions chunkAdditions;

	public Treemap.Voronoi.DataStructures.Polygon polygon;
	private Renderer renderer;
	public Mesh mesh;

	[SerializeField]
	private string _identifier;
    public Weighted weighted;

	public bool correct = false;
	public double nodeValue = 0;

	public string Identifier {
		get {
			return _identifier;
		}
		set {
			this._identifier = value;
			// The GameObject name follows the identifier.
			this.gameObject.name = "Chunk " + this._identifier;
		}
	}

	/// <summary>
	/// Gets the geometry description.
	/// </summary>
	/// <value>The geometry description.</value>
	public string GeometryDescription {
		get {
			if(polygon == null) {
				return "No polygon";
			} else {
				return polygon.PolygonString();
			}
		}
	}

	/// <summary>
	/// Scratch buffer shared by every chunk and cleared at the start of each ModifyMeshForPolygon
	/// call, so its contents only mean something during that call.
	/// </summary>
	private static List<Vector2> _list = new List<Vector2>(1000);

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start() {
		renderer = this.gameObject.GetComponent<Renderer>();
        weighted = gameObject.GetComponent<Weighted>();
	}

	/// <summary>
	/// Lates the update.
	/// </summary>
	private void LateUpdate() {
        Vector2 center = getCenter();
	}

	/// <summary>
	/// Updates the mesh for cell specified.
	/// </summary>
	public void ModifyMeshForCell(Voronoi.Cell cell, bool UpdateCollider = false) {
		
		// Builds a triangle fan around the site: vertex 0 is the site and vertices 1..n are the
		// half-edge start points. A cell with no half-edges leaves the mesh untouched.
		if(cell.halfEdges.Count > 0) {

            mesh = GetComponent<MeshFilter>().sharedMesh;
            if(mesh != null) {
                mesh.Clear ();
            } else {
                mesh = new Mesh ();
                GetComponent<MeshFilter>().sharedMesh = mesh;
                renderer = GetComponent<Renderer>();
                renderer.material = material;
            }
				
			int numIndices = cell.halfEdges.Count;
				
			Vector3[] vertices = new Vector3[numIndices + 1];
			// The loop writes only each triangle's second and third index. The first stays 0 from
			// array initialization, which is the site. For n = 4: 0,1,2, 0,2,3, 0,3,4, 0,4,1.
			int[] indices = new int[numIndices * 3];
				
			vertices[0] = cell.site.ToVector3();
			indices[0] = 0;

			// si me ayudo a mi mismo... fill indices and vertices array
			int idx = 1;
			int off_idx = 1;

			while(idx < vertices.Length) {
				vertices[idx] = cell.halfEdges[idx - 1].GetStartPoint().ToVector3();
				
				indices[off_idx] = idx;
				indices[off_idx + 1] = idx + 1;
				idx ++;
				off_idx += 3;
			}
			
			// The last triangle's closing index would be n + 1, past the vertex array, so it wraps
			// back to the first edge vertex.
			indices[indices.Length - 1] = 1;
			mesh.vertices = vertices;
			mesh.triangles = indices;
			
			mesh.RecalculateBounds();
		}
	}

    /// <summary>
    /// Updates the mesh for polygon specified 
    /// </summary>
    public void ModifyMeshForPolygon(Polygon p, bool UpdateCollider = false) {
		_list.Clear ();
        // The buffer is cleared before this check, so an inactive chunk keeps its old mesh and
        // never gets a polygon assigned.
        if (!this.gameObject.activeSelf) return;

        for (int i = 0; i != p.Vertices.Count; i++) {
            _list.Add ((Vector2)p.Vertices[i]);
        }

		// The outline is shrunk by 0.5 first. Rounding runs only when half the largest valid
		// radius exceeds 0.5, and the radius never exceeds that maximum. For example, maxRadius 3
		// gives approximateRadius 1.5, so the radius is min(1.5 * roundingFactor + y / 500, 3).
		PolygonModifier.Contraction( _list, 0.5f );
        float maxRadius = PolygonModifier.ValidRoundingRadius( _list );
        chunkAdditions.approximateRadius = maxRadius / 2.0f;
        if ( chunkAdditions.approximateRadius > 0.5 ){//0.5 - scaling factor.
            float radius = chunkAdditions.approximateRadius * chunkAdditions.roundingFactor +
                transform.localPosition.y / 500.0f;//transform.localPosition.y / 500.0f - числа из головы
			PolygonModifier.Rounding( _list, Mathf.Min( radius, maxRadius ) );
        }

		// With fewer than 3 points the mesh and polygon are left unchanged.
		if(_list.Count >= 3) {
			double scale = FieldGenerator.PolygonScale;
			mesh = GetComponent<MeshFilter>().sharedMesh;
			if(mesh != null) {
				mesh.Clear();
			}
			else {
				mesh = new Mesh();
				MeshFilter mf = GetComponent<MeshFilter>();
				mf.sharedMesh = mesh;
				renderer = GetComponent<Renderer>();
				renderer.material = material;
			}

			//move the chunk's gameobject to the correct point, so the mesh can be created centered in the chunk

			Vector2 pos = (Vector2) (p.GetCentroid() * FieldGenerator.PolygonScale );
			// The object sits at the scaled centroid and the vertices are offset by that position,
			// so the mesh is built around the chunk's origin.
			this.transform.position = new Vector3( pos.x, pos.y, 0 );

			Vector3[] vertices = new Vector3[_list.Count];
			int[] indices = new int[(_list.Count - 2) * 3];

			// подсунуть все треугольники, фен-шуй уже на шейдере
			for (int i = 0; i < _list.Count; i++) {
                vertices[i] = new Vector3((float)(_list[i].x * scale), (float)(_list[i].y * scale), -1) - transform.position;
			}
            //vertices be like -> apex, right, left, right, left....
            //Обратить внимание!, так как первое ребро странной звезды всегда короткое - 
            //при малых друх других можно получить вогнутую грань.

            for (int i = 0; i < _list.Count - 2; i++) {
                // Fan from vertex 0: n points give n - 2 triangles. For example, 5 points give
                // (0,2,1), (0,3,2), (0,4,3).
                indices[3 * i + 0] = 0;
                indices[3 * i + 1] = i + 2;
                indices[3 * i + 2] = i + 1;
			}
				
			mesh.vertices = vertices;
			mesh.triangles = indices;
			mesh.RecalculateBounds();

            // The polygon is assigned only after a mesh was built; getCenter and IsPointInChunk
            // read it.
            this.polygon = p;
		}
	}

	/// <summary>
	/// Clears the mesh and freeing the memory it used.
	/// </summary>
	public void ClearMesh() {
		if(mesh != null) {
		    mesh.Clear ();
		}
		
		// Clears both the cached mesh and whatever the filter holds, then detaches and destroys
		// it, since the two need not be the same object and the chunk made it at runtime.
		mesh = GetComponent<MeshFilter>().sharedMesh;
		if(mesh != null) {
			mesh.Clear ();
			GetComponent<MeshFilter>().sharedMesh = null;
			Destroy(mesh);
			mesh = null;
		}
	}

	/// <summary>
	/// Gets the center of the chunk's gameobject in the screen space.
	/// </summary>
	/// <returns>The center.</returns>
	public Vector2 getCenter() {
		if(polygon != null) {
			return (Vector2) (polygon.GetCentroid () * FieldGenerator.PolygonScale);
		} else {
			return Vector2.zero;
		}
	}

    public float getWeight() {
        if (weighted == null)
        {
            // Chunks without a Weighted component count as weight 0.
            return 0;
        }
        return weighted.Weight;
    }

    /// <summary>
    /// Determines whether point lies on this chunk.
    /// </summary>
    /// <returns><c>true</c> if this instance is point in chunk the specified p; otherwise, <c>false</c>.</returns>
    /// <param name="p">P.</param>
    public bool IsPointInChunk(Evrerel.Lib.Vector2D p) {
		if(polygon == null) {
			return false;
		} else {
			return polygon.IsInPolygon(p);
		}
	}

	public Color color {
		get {
			// Renderer.material gives this renderer its own material copy, so recolouring one
			// chunk leaves the others unchanged.
			return renderer.material.color;
		}
		set {
			renderer.material.color = value;
		}
	}

	public int number {
		get { return chunkAdditions.chunkNumber.number; }
	}
}
