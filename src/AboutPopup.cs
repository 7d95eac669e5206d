/*
 * Shows a fading popup that lists apps described by JSON data. Start begins a scene transition,
 * fades the popup in and starts a coroutine that downloads the JSON. On success the text is cached
 * to persistent data and used; otherwise prepareData reads the cached file, seeding it from
 * streaming assets if absent. dataLoaded turns each app entry into a descriptor and a row, and
 * every row sends press, drag and release back to this popup, whose handlers move targetY; Update
 * eases the panel toward it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.IO;
using System.Collections.Generic;

public class AboutPopup: AppearingDisappearingObject
{
	/// <summary>
	/// Its alpha follows the appearing and disappearing progress.
	/// </summary>
	private CanvasGroup group;

	[SerializeField]
	private RectTransform rect;
	[SerializeField]
	private Text title;
	public AppDescriptionUI m_cellPrefab;
	public RectTransform appsList;
	/// <summary>
	/// The wanted vertical offset in canvas units: drags add to it, and Update pulls it back inside
	/// 0..scrollAreaY.
	/// </summary>
	private float targetY;
	bool pressed;
	float prevY;

	List<AppDescriptor> descriptors = new List<AppDescriptor>();
	public static string selfId = "com.renranix.NextNumbers2";
	/// <summary>
	/// Upper scroll limit; this default holds until dataLoaded computes the real one.
	/// </summary>
	float scrollAreaY = 1000;
	/// <summary>
	/// Divides screen pixels to give canvas units.
	/// </summary>
	float canvasScale = 1;
	string filename = "about.json";
	/// <summary>
	/// Spacing between rows, and also how much the list grows per row.
	/// </summary>
	int rowHeight = 120;
	void Start ()
	{
		Globals.Instance.scenesSwitcher.transitions.transitionIN(3, new Color(227, 233, 233, 255)/255);
		group = GetComponent<CanvasGroup>();
		group.alpha = 0;
		title.text = Localization.Localize("About");
		canvasScale = Globals.Instance.scenesSwitcher.sharedUICanvas.scaleFactor;
		StartCoroutine(downloadData());
	
		animationTime = 1;
		appear(0.2f, 1);
	}

	/// <summary>
	/// If the persistent file is missing, the bundled copy is written there first, so this and
	/// later reads find it. An empty file builds no rows.
	/// </summary>
	void prepareData(){
		var filepath = Path.Combine(Application.persistentDataPath, filename);
		var exists = File.Exists (filepath);
		if(!exists){
			Debug.Log("no " + filename + " data found.");
			string rawData = File.ReadAllText (Path.Combine(Application.streamingAssetsPath, filename));
			Debug.Log("data from streaming assets = " + rawData);
			File.WriteAllText(filepath, rawData);
		}
		var configString = File.ReadAllText (filepath);
		Debug.Log("configString = " + configString);
		if(configString != string.Empty){
			dataLoaded(configString);
		}
	}

	IEnumerator downloadData()
	{
	
		Debug.Log("<color=yellow>downloading 'about' data</color>");
		string url = "https://content.example/nn2/about-android";
		
		WWW www = new WWW (url);
		yield return www;
		// A failed request (an error status, whatever its body) or empty text leaves the cached or
		// bundled copy to be used instead.
		if(string.IsNullOrEmpty(www.error) && www.text != string.Empty){
			Debug.Log("<color=white>New About Data downloaded: </color>" + www.text);
			File.WriteAllText(
				Path.Combine(Application.persistentDataPath, filename),
				www.text);
			dataLoaded(www.text);
		}else{
			prepareData();
		}
	}
	
	void dataLoaded(string dataString){
		var data = new JSONObject(dataString);
		// Example: anchored y -100, scrollArea 1500, Screen.height 1920 and scale 2 give 100 +
		// 1500 - 960 = 640; content that fits the screen clamps to 0.
		scrollAreaY = Mathf.Max(0, Mathf.Abs(appsList.anchoredPosition.y) + data.GetField("scrollArea").f - Screen.height/ canvasScale);
		var appsCount=data.GetField("apps").Count;
		
		Debug.Log("appsCount=" + appsCount);
		int j = 0;
		// Reset here because each addApp adds rowHeight: five apps give a height of -40 + 5 * 120
		// = 560.
		appsList.sizeDelta = new Vector2(-40, -40);
		foreach(JSONObject appJson in data.GetField("apps").list){
			
			var descriptor = new AppDescriptor();
			descriptor.appname = Utils.RemoveOnlyQuotesFromString(appJson.GetField("name").ToString());
			descriptor.descript = Utils.RemoveOnlyQuotesFromString(appJson.GetField("description").ToString());
			descriptor.picture = Utils.RemoveOnlyQuotesFromString(appJson.GetField("picture").ToString());
			descriptor.link = Utils.RemoveOnlyQuotesFromString(appJson.GetField("link").ToString());
			descriptors.Add(descriptor);
			// addApp reads descriptors[row], so the Add above must come first.
			addApp(j++);
		}
		Debug.Log("appsList.anchoredPosition.y = " + appsList.anchoredPosition.y);
		Debug.Log("appsList.sizeDelta.y = " + appsList.sizeDelta.y);
		Debug.Log("canvasScale = " + canvasScale);
		Debug.Log("<color=yellow>scrollAreaY = " + scrollAreaY + "</color>");
		
	}

	public override void onAppearingCompleted ()
	{
		base.onAppearingCompleted ();
		// The legend scene is hidden only once the popup fully covers it.
		Globals.Instance.scenesSwitcher.legendScene.gameObject.SetActive(false);
	}
	public override void onAppearingUpdated (float value)
	{
		base.onAppearingUpdated (value);
		group.alpha = value;
	}
	public void close(){
		// The legend is shown again before the fade-out, so it is already there behind the popup.
		Globals.Instance.scenesSwitcher.legendScene.gameObject.SetActive(true);
		Globals.Instance.scenesSwitcher.transitions.transitionOUT (3, 2);

		animationTime = 0.4f;
		disappear(0.0f);
	}
	public override void onDisappearingCompleted ()
	{
		base.onDisappearingCompleted ();
		Destroy(gameObject);
	}

	public void addApp (int row)
	{
		// A row already named for this index is destroyed before the new one is made.
		var oldApp = appsList.transform.Find("App" + row);
		if(oldApp != null){
			Destroy(oldApp.gameObject);
		}
		var instantiatedPrefab = Instantiate (m_cellPrefab) as AppDescriptionUI;
		var app = instantiatedPrefab.GetComponent<AppDescriptionUI>();
		app.transform.SetParent(appsList);
		app.name = "App" + row;
		app.descriptor = descriptors[row];
		// Rows stack downward: row 3 sits at y = -360.
		app.rect.anchoredPosition = new Vector2(0, -rowHeight * row);
		iTween.Stop(app.gameObject);
		app.onAppearingUpdated(0);
		// Rows appear one after another: row 3 starts after 0.3 s.
		app.appear(row / 10.0f, 1);
		app.downDelegate = OnMouseDown;
		app.dragDelegate = OnMouseDrag;
		app.upDelegate = OnMouseUp;
		appsList.sizeDelta += new Vector2(0, rowHeight);
	}

	public void OnMouseDown ()
	{
		prevY = Input.mousePosition.y;
		pressed = true;
	}
	/// <summary>
	/// A pointer moving up 40 px at scale 2 adds 20 to targetY; nothing moves unless OnMouseDown
	/// came first.
	/// </summary>
	public void OnMouseDrag(){
		if(!pressed) return;
		var value = Input.mousePosition.y;
		if (prevY != value && pressed) {
			targetY += (value - prevY) / canvasScale;
			prevY = value;
		}
	}
	void Update ()
	{
		// Below 0 the target shrinks toward 0 by a factor of 1.2 each frame (-12 becomes -10).
		// Above the limit it closes a tenth of the overshoot. The rect then moves a fifth of its
		// gap, so easing speed depends on frame rate.
		if(targetY < 0){
			targetY /= 1.2f;		
		}
		if(targetY > scrollAreaY){
			targetY += (scrollAreaY - targetY) / 10;
		}
		rect.offsetMax += (new Vector2(0, targetY) - rect.offsetMax) / 5;
	}
	public void OnMouseUp(){
		pressed = false;
	}
	public void Rate(){
		Sharing.OpenRateApp (selfId);
	}
	public void Feedback(){
		Sharing.Instance.ShareEmail (HtmlProvider.GetSupportMailBody (), null, "Support", "support@company.example");	
	}
}
