/*
 * Base for chunk bonuses. Activate sets the active flag and caches the scene's gameplay module.
 * Remove deactivates the bonus and then destroys its object.
 */
using UnityEngine;

public class Bonus : MonoBehaviour {
		
	public GameplayScene scene;
	public Chunk lastClickedChunk;

	public enum BonusType {ShowNextPrev, FreezeTime, SuperTime}

	protected float activeTime;
	protected bool activated;
	protected GameplayModule module;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public virtual void Activate(int number, int numbers) {
		Debug.Log("Activate bonus " + this);
		activated = true;
		// Subclasses read module after calling base.Activate, so this call has to come first in
		// their overrides.
		module = scene.gameplayModule;
	}

	public virtual void Deactivate() {
		activated = false;
	}
	public void Remove() {
		Deactivate();
		Destroy(gameObject);
	}
}
