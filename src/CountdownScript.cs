/*
 * Recolors the countdown screen from a level config. Each public array names a group of objects,
 * and setConfig gives every group one color from the config. The delay fields are only stored
 * here.
 */
using UnityEngine;
using UnityEngine.UI;

public class CountdownScript : MonoBehaviour {
	public GameObject[] colorsBG;
	public GameObject[] colorsSub;
	public GameObject[] colorsNumber;
	public GameObject[] colorsMainChunk;
	public GameObject[] colorsShadow;
	public GameObject[] colorsCorrect;

	public float uiDelay = 1f;
	public float timerDelay = 1f;
	public float chunkDelay = 1f;
	public float shadowDelay = 1f;
		public float numberDelay = 1f;
	 public float gameplayStartDelay = 1f;

	void Start () {
	
	}
	
	public void refreshTextsForConfig (GameLevelConfig config) {
		
	}

	/// <summary>
	/// config must not be null, since its fields are read directly.
	/// </summary>
	public void setConfig(GameLevelConfig config){
		refreshTextsForConfig(config);

		setColorForAllMembers(colorsBG, config.bgColor);
		setColorForAllMembers(colorsSub, config.subColor);
		setColorForAllMembers(colorsNumber, config.chunknumberColor);
		setColorForAllMembers(colorsMainChunk, config.chunkmainColor);
		setColorForAllMembers(colorsShadow, config.shadowColor);
		setColorForAllMembers(colorsCorrect, config.chunkcorrectColor);
	}

	/// <summary>
	/// Null or empty arrays are skipped. For each item, every Image, SpriteRenderer and TextMesh on
	/// the item and its active children gets the color. Unity's GetComponentsInChildren also
	/// returns components on the item itself.
	/// </summary>
	void setColorForAllMembers(GameObject[] array, Color color){
		if (array == null)
			return;

		if (array.Length < 1) {
			return;
		}

		foreach (var item in array) {
			foreach (Image t in item.GetComponentsInChildren<Image>()) {
				t.color = color;
			}
			foreach (SpriteRenderer t in item.GetComponentsInChildren<SpriteRenderer>()) {
				t.color = color;
			}
			foreach (TextMesh t in item.GetComponentsInChildren<TextMesh>()) {
				t.color = color;
			}
		}

	}
	void Update () {
	}
}
