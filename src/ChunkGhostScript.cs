/*
 * Ghost of a chunk that uses the chunk's mesh. It plays one appear or disappear animation and
 * destroys itself when that finishes. The transitions call Start themselves so the renderer and
 * material are ready right after creation.
 */
using UnityEngine;

public class ChunkGhostScript : AppearingDisappearingObject {

	public Chunk parentChunk;

	Material material;
	MeshRenderer renderer;

	// Use this for initialization
	void Start () {
		GetComponent<MeshFilter>().mesh = parentChunk.mesh;
		renderer = GetComponent<MeshRenderer>();
		material = renderer.material;
	}
	void Update() {
	}
	public void transitionIn() {
		Start();
		animationTime = 1;
		onAppearingUpdated(0);
		appear();
	}
	public void transitionOut() {
		Start();
		animationTime = 1;
		onAppearingUpdated(1);
		disappear();
	}
	float targetValue;
	public override void onAppearingUpdated (float value) {
		base.onAppearingUpdated(value);
		// Scale is inverse to progress: 0 gives 20, 1 gives about 0.95. _BumpAmt eases a tenth of
		// the way toward value*8 on each update.
		transform.localScale = Vector3.one * (1/(value+0.05f));
		targetValue += (value*8 - targetValue)/10f;
		material.SetFloat("_BumpAmt", targetValue);
	}

	public override void onAppearingCompleted() {
		base.onAppearingCompleted ();
		Destroy(gameObject);
	}
	public override void onDisappearingCompleted() {
		base.onDisappearingCompleted ();
		Destroy(gameObject);
	}
}
