/*
 * Draws a chunk's shadow that follows the parent chunk with an eased offset. It also eases its
 * color toward targetColor. Start scales it up from zero over one second. disappear() makes it
 * shrink and fade away.
 */
using UnityEngine;

public class ChunkShadowScript : MonoBehaviour {
	public Chunk parentChunk;
	public Mesh mesh;
	public Transform shadowsTransform;
	Material material;

	private bool disappearing;
	public GameLevelConfig colorConfig;

	private Color _targetColor = Color.black;
	private Color _currentColor = new Color(0f,0f,0f,0f);

	private float alpha;

	private float smooth = 20f;
	private Vector3 offset;

	public Vector3 targetOffset;
	private Vector3 defaultoffset = new Vector3(2f, -3f, 1f);

	// Use this for initialization
	void Start () {
		offsetReset();
		alpha = Globals.Instance.defaultChunkAlpha;
		GetComponent<MeshFilter>().mesh = mesh;
		material = GetComponent<Renderer>().material;

		if(colorConfig != null){
			targetColor = _currentColor = colorConfig.shadowColor;
		}

		iTween.ScaleFrom(gameObject, Vector3.zero,1f);
	}

	public void offsetNulify(){
		targetOffset = Vector3.back;

	}

	public void offsetReset(){
		targetOffset = defaultoffset;
	}

	void LateUpdate () {

		// Each frame closes 1/50 of the gap to targetOffset, so offsetNulify and offsetReset move
		// the shadow gradually rather than in a jump.
		offset += (targetOffset - offset) / 50f;

		if (parentChunk != null) {
			// Placed 10 units toward negative z from the chunk, plus the eased offset.
			transform.localPosition = parentChunk.transform.localPosition + Vector3.back * 10f + offset;
		}

		if (disappearing) {
			// alpha is divided by 1.2 every frame, so after 10 frames it is about 0.16 of its
			// start; it never reaches exactly zero.
			alpha = alpha/1.2f;
			transform.localScale = Vector3.one*alpha;
		}

		// Each channel closes 1/20 of its gap per frame, and the alpha target is scaled by alpha,
		// so the fade-out also dims the shadow.
		_currentColor = _currentColor + new Color((targetColor.r - _currentColor.r)/smooth, (targetColor.g - _currentColor.g)/smooth, (targetColor.b - _currentColor.b)/smooth, (targetColor.a*alpha - _currentColor.a)/smooth);

		setColor(_currentColor);
	}

	public void setColor(Color col){
		// If the material is not cached yet, this call only fetches it and does not apply col; the
		// next call applies the color.
		if(material == null){
			material = GetComponent<Renderer>().material;
		}
		else
		{
			material.color = col;
		}
	}

	public void disappear(){
		disappearing = true;
	}

	public Color targetColor{
		get{
			return _targetColor;
		}
		set{
			_targetColor = value;
		}
	}


}
