/*
 * Shows a chunk's number as a TextMesh, with a font taken from the global fonts controller, and
 * renames the parent chunk to include that number.
 */
using UnityEngine;

public class ChunkNumber : MonoBehaviour {

	public TextMesh numMesh;
	public Chunk parent;
	public int number = 1;

	// Use this for initialization
	void Start () {
		numMesh.GetComponent<MeshRenderer>().sortingLayerName = "UI";
	}

	public void setNumber (int num) {
		number = num;
		numMesh.text = num.ToString();

		Font f = Globals.Instance.fontsController.getFont();

		numMesh.font = f;
		numMesh.GetComponent<Renderer>().material = f.material;

		if(parent != null){
			
			// The name combines the parent's Identifier and the number, for example "Chunk
			// <Identifier>  -  3".
			parent.name = "Chunk "+parent.Identifier+"  -  "+number;


	}
	}

	public Color color{
		get{
			return numMesh.color;
		}
		set{
			numMesh.color = value;
		}
	}


		
}
