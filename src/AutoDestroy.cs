using UnityEngine;

public class AutoDestroy : MonoBehaviour {

	// Use this for initialization
    public float delay = 1;
	/// <summary>
	/// Destroys this object after delay seconds.
	/// </summary>
	void Start () {
        Invoke("DestroyThisGameobject", delay);
	}

    private void DestroyThisGameobject() {
        GameObject.Destroy(gameObject);
        // Unloads unused assets after every destroy, which can stall on large scenes.
        Resources.UnloadUnusedAssets();
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
