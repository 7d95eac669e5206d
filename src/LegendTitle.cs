/*
 * Shows a stage title that slides in from the left and fades up, holds for two seconds, then
 * slides and fades out and destroys itself. Awake hides it, anchors it top-left, fixes the rest
 * position and calls playOnce. Both tweens share one name and drive onValueUpdate, which maps 0..1
 * to both position and alpha.
 */
using System;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;


public class LegendTitle : MonoBehaviour
{
	private Image bg;
	[SerializeField]
	private Text stageText;
	[SerializeField]
	private RectTransform rect;
	[SerializeField]
	private CanvasGroup group;

	private static Vector2 defaultPosition = Vector2.zero;

	void Awake ()
	{
		group.alpha = 0;
		rect.anchorMax = rect.anchorMin = new Vector2(0, 1);
		// The static is set from the first title whose Awake sees it still zero, and every later
		// title reuses it.
		if(defaultPosition.Equals(Vector2.zero)){
			defaultPosition = rect.anchoredPosition;
		}else{
		    rect.anchoredPosition = defaultPosition;
		}
		rect.anchoredPosition = new Vector2(-300, -50);
		onValueUpdate(0);
		playOnce();
  	}

	void Update ()
	{
	
	}

	public void playOnce(){
		appear();
		Invoke("disappear", 2);
	}
	public void setNumber(int num){
		
		stageText.text = num + ". " + Localization.Localize("stage_" + num);
	}

	public void appear ()
	{
		iTween.ValueTo (gameObject, iTween.Hash ("name", "valuing", "from", 0f, "to", 1f, "time", 0.15f, "delay", 0f, "onupdatetarget", gameObject, "onupdate", "onValueUpdate", "easetype", iTween.EaseType.linear));
	}
	public void disappear(){
		iTween.Stop(gameObject);
		iTween.ValueTo (gameObject, iTween.Hash ("name", "valuing", "from", 1f, "to", 0f, "time", 0.15f, "delay", 0f, "onupdatetarget", gameObject, "onupdate", "onValueUpdate", "easetype", iTween.EaseType.easeInOutCirc, "oncomplete", "onDisappearingComplete"));
		// Removing AutoDestroy leaves the tween's completion callback to destroy the title.
		var ad = GetComponent<AutoDestroy>();
		if(ad != null){
			Destroy(ad);
		}
	}

	void onValueUpdate (float value)
	{
		// At value 0.5 the title is 100 units left of rest, and alpha is already 1 after clamping.
		rect.anchoredPosition = defaultPosition - new Vector2((1 - value) * 200, 0);
		group.alpha  = Mathf.Clamp01(value * 2);
	}

	void onDisappearingComplete(){

		Destroy(gameObject);
	}
}
