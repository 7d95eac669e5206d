/*
 * At start, gives every LogoNumber under this rect a random digit and a random hue. addNumber
 * spawns one more from prefab at a given position, with full saturation and brightness.
 */
using UnityEngine;
using UnityEngine.UI;

public class LogoNumbers : MonoBehaviour {

	public Object prefab;
	public RectTransform parentTransform;

	// Use this for initialization
	void Start () {
		parentTransform = GetComponent<RectTransform> ();
		foreach (var logoNumber in parentTransform.GetComponentsInChildren<LogoNumber>()) 
		{
			logoNumber.text = Random.Range (0, 10).ToString();


			HSBColor h = new HSBColor (Random.Range (0, 1f), .8f, .8f, .8f);
			// Subtracting this color changes only the alpha channel, lowering it by 1; hue and
			// brightness stay as chosen.
			logoNumber.GetComponentInChildren<Text>().color = HSBColor.ToColor(h) -  new Color(0, 0, 0, 1);
		}
	}

	// Update is called once per frame
	void Update () {
	
	}

	void addNumber(Vector2 pos)
	{
		GameObject newObj = Prefabs.addPrefab (Instantiate (prefab) as GameObject, parentTransform, new Vector3(pos.x, pos.y, 0), 1, false);

		var logoNumber = newObj.GetComponent<LogoNumber>();
		logoNumber.text = Random.Range (0, 10).ToString();
		HSBColor h = new HSBColor (Random.Range (0, 1f), 1f, 1f, 1f);
		logoNumber.GetComponentInChildren<Text>().color = HSBColor.ToColor(h);
	}
}
