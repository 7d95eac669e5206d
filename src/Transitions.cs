/*
 * Spawns a transition prefab by index and plays its In animation, tinted with a color and paired
 * with a matching sound. It records each animator with its index. transitionOUT later plays Out on
 * every animator stored under an index and destroys it, either at once or after a delay.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Transitions : MonoBehaviour {

	public Object[] transitionsPrefabsArray;

	List<KeyValuePair<int, Animator>> animators = new List<KeyValuePair<int, Animator>>();
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	public GameObject addTransition(UnityEngine.Object prefabObj, Transform parent, Vector3 localPos, float scale, float autoDestroyTime = 0)
	{

		GameObject newObj = Instantiate(prefabObj) as GameObject;
		newObj.SetActive(true);

		// The position is set before parenting. SetParent keeps world position by default, so
		// localPos acts as a world position here.
		newObj.transform.localPosition = localPos;
		newObj.transform.SetParent(parent);
		newObj.transform.localScale = Vector3.one * scale;

		newObj.transform.forward = transform.forward;
		// Each prefab must carry a Canvas, and that Canvas is bound to the UI camera.
		newObj.GetComponent<Canvas>().worldCamera = Globals.Instance.cameras.uiCamera.currentCamera; 
		newObj.name = prefabObj.ToString();



		return newObj;
	}

	public void transitionIN(int index, Color color)
	{
		Debug.Log ("transition IN " + index);
		var prefabObject = transitionsPrefabsArray [index];

		Debug.Log ("prefabObject " + prefabObject);
		GameObject transition = addTransition (prefabObject, transform, Vector3.back * -110, 1, 0f);
				var anim = transition.GetComponent<Animator>();  

		KeyValuePair<int, Animator> pair = new KeyValuePair<int, Animator>(index, anim);
		animators.Add (pair);

		anim.gameObject.SetActive (true);
		anim.Play ("In");

				setTransitionColor(anim, color);

		// The sound path ends with the index, so transition 2 plays Audio/SFX/Events/Transition2
		// after 0.3 seconds.
		NNAudio.playAudioOn ("Audio/SFX/Events/Transition"+index,Globals.Instance.scenesSwitcher.gameObject, Vector3.zero, 0.3f, 1, 0.2f);
	}


	public void transitionOUT(int index = 0, float autoDestroyTime = 2)
	{
        foreach (KeyValuePair<int, Animator> pair in animators)
        {
            if (index == pair.Key)
            {
				
								// Pairs stay in the list after their objects are destroyed, and
								// Unity's null comparison then skips them.
								if (pair.Value == null)
										continue;
                pair.Value.Play("Out");

                if (autoDestroyTime != 0)
                {
                    // A nonzero time adds an AutoDestroy only if the object has none yet, so
                    // repeated calls neither stack a second one nor change its delay.
                    if (pair.Value.gameObject.GetComponent<AutoDestroy>() == null)
                    {
                        AutoDestroy destr = pair.Value.gameObject.AddComponent<AutoDestroy>();
                        destr.delay = autoDestroyTime;
                    }
                }
                else
                {
                    Destroy(pair.Value.gameObject);
                }
            }
            }
	}
	
	public void setTransitionColor(Animator anim,  Color color)
	{
        foreach (var i in anim.gameObject.GetComponentsInChildren<Image>())
			i.color = color;
	}
}
