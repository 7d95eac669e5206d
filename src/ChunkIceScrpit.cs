/*
 * Gives a chunk an icy look that fades in and drifts slightly. Assigning parentChunk does all the
 * setup: it puts the chunk's mesh on this object's MeshFilter, projects its vertices into UVs,
 * applies a per-object copy of iceMaterial and sets its alpha to 0. Update then raises that alpha
 * each frame and moves the texture offset, so parentChunk must be assigned before the first
 * Update.
 */
using UnityEngine;

public class ChunkIceScrpit : MonoBehaviour {

	public Material iceMaterial;
	private Material material;
	private MeshRenderer renderer;
	private MeshFilter mf;

	public GameObject iceAnimation;

	// Use this for initialization
	void Start () {
		
	}

	public Chunk parentChunk{
		set{
				mf = GetComponent<MeshFilter>();

				Debug.Log( value.name + " mf = " + mf);

			renderer = GetComponent<MeshRenderer>();
				renderer.material = iceMaterial;
				material = renderer.material;
				material.mainTextureScale = Vector2.one / 200f;
				// The chunk's own Mesh object is assigned, so Optimize and the new UVs below
				// change that mesh itself.
				mf.sharedMesh = value.mesh;
				mf.sharedMesh.Optimize();

				Vector3[] vertices = value.mesh.vertices;

				Vector2[] uvs = new Vector2[ vertices.Length];

				for (int i = 0; i < uvs.Length; i++) {
					Vector3 vertex = vertices[i % uvs.Length];
					
					// Tilting 30 degrees about x and keeping x,y gives a planar projection; vertex
					// (0,10,0) becomes about (0,8.66,5), so its UV is (0,8.66).
					Vector3 rel = Quaternion.AngleAxis (30, Vector3.right) * vertex;
					uvs[i] = new Vector2(rel.x, rel.y);
				}

				mf.sharedMesh.uv = uvs;

				material.color = new Color(1,1,1,0);
		}
	}

	// Update is called once per frame
	void Update () {
		if (material.color.a < 1) {
			// Adds 0.02 alpha per frame, so going from 0 to 1 takes about 50 frames.
			material.color += new Color (0, 0, 0, 2f/100f);
		}

		// The shift scales with frame time; at deltaTime 0.016 and a sine of 1, x becomes 0.5 -
		// 0.0008.
		material.mainTextureOffset = new Vector2 (0.5f, 0.5f) + new Vector2(Time.deltaTime /-10f* Mathf.Sin(  Time.time/2f ) /2,0);
	}



}
