/*
 * Runs the logo screen. Start hides the canvas and begins appearing; a delayed coroutine then
 * loads the saved config, fetches a remote one, shows the canvas, fades music in and records the
 * build hash. Meanwhile the play button's color eases toward a random hue that changes every
 * second. Pressing play spawns a layered color flash, preloads legend assets and starts a
 * transition. It then opens the legend scene while this scene fades out and destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
public class LogoScene : UIScene {

	private Color _currentColor;
	private Color targetColor;
	private float smooth = 10.0f;

	[SerializeField]
	private CanvasGroup logoCanvasGroup;
	[SerializeField]
	private GameObject canvas;
	[SerializeField]
	private Animator animator;
	[SerializeField]
	private Image bg;

	[SerializeField]
	private Image playButton;
	string configFileName = "config.json";
	[SerializeField]
	private RectTransform effectTransform;
	public FBButton fbButton;

	[SerializeField]
	private LogoNumbers logoNumbers;
	[SerializeField]
	private GameObject logoParticles;
	bool bgColoring;
	void Start () {
		SingleStart();
		// Kept invisible and inactive until delayedStart re-enables the canvas.
		logoCanvasGroup.alpha = 0;
		canvas.SetActive(false);
		canvas.GetComponent<Canvas>().worldCamera = Globals.Instance.cameras.uiCamera.currentCamera;
		appear(0,-1);
		StartCoroutine("delayedStart");
	}

	public override void appear(float delay, float time){
		base.appear(delay, time);
		Debug.Log("LOGO SCENE APPEAR");
	}

	/// <summary>
	/// Waits for the end of the frame, then 0.6 s, then a physics step, before any loading starts.
	/// </summary>
	IEnumerator delayedStart(){
		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(0.6f);
		yield return new WaitForFixedUpdate();
		Debug.Log("<color=green>LOGO SCENE DELAYED START</color>");
		StartCoroutine("Recolor");
		prepareConfig();
		StartCoroutine("downloadConfig");
		if(Facebook.Unity.FB.IsLoggedIn){
		}
		fbButton.hidesIfLogged = true;
		canvas.SetActive(true);
		Invoke("fadeMusic",1);
		checkVersion();
	}

	/// <summary>
	/// A changed hash stores the new hash and resets the rated flag, so each new build hash starts
	/// unrated.
	/// </summary>
	private void checkVersion(){
		string lastHash = Versions.GitHash;
		if(Globals.Instance.gameController.userProfile.data.lastVersionHash != lastHash){
			Globals.Instance.gameController.userProfile.data.lastVersionHash = lastHash;
			Globals.Instance.gameController.userProfile.data.rated =false;
			Debug.Log("<color=white> Version updated : </color>"+lastHash);	
		}
	}

	private void fadeMusic(){
		Audio audio = Globals.Instance.audio;
		audio.musicLegend.appear(0,0.3f);
	}

	private void addParticles(){
		logoParticles = Prefabs.addPrefab("Prefabs/LogoParticles",Globals.Instance.scenesSwitcher.transform,Vector3.back*5,1,false);
	}

	/// <summary>
	/// On first run, copies the bundled config into persistent storage. Every later run reads the
	/// persistent copy, which successful downloads overwrite. The settings load here before the
	/// download finishes.
	/// </summary>
	void prepareConfig(){
		string configPath = System.IO.Path.Combine(Application.persistentDataPath, configFileName);
		Debug.Log("CONFIG: preparing from "+configPath);
		bool fileExists = System.IO.File.Exists(configPath);
		Debug.Log("CONFIG: exists? "+fileExists);
		if(!fileExists){
			Debug.Log("-------- Config INIT -------");
			string internalConfigPath = System.IO.Path.Combine(Application.streamingAssetsPath, configFileName);
			Debug.Log("path = "+internalConfigPath);
			string webContents = Utils.LoadTextFromStreamingAssets(internalConfigPath);
			Debug.Log("Copy config from streamingAssetsPath to persistentDataPath");
			System.IO.File.WriteAllText(configPath,webContents);
		}
		string contents = System.IO.File.ReadAllText(configPath);
		loadSettingsFromJson(contents);
	}

	/// <summary>
	/// Runs after prepareConfig, so a successful download replaces the settings just loaded from
	/// disk.
	/// </summary>
	IEnumerator downloadConfig(){
		string url = "https://config.example/nn2/config";
		WWW www = new WWW (url);
		yield return www;
		// A failed request or an empty response leaves the saved config and loaded settings
		// unchanged; a text that does not load is not saved.
		if(string.IsNullOrEmpty(www.error) && www.text != string.Empty){
			Debug.Log(www.text);
			loadSettingsFromJson(www.text);
			System.IO.File.WriteAllText(System.IO.Path.Combine(Application.persistentDataPath, configFileName),www.text);
			Debug.Log("<color=white>CONFIG: downloaded and saved</color>");
		}
	}

	/// <summary>
	/// Expects a top-level "gameplaydata" object holding a "settings" field.
	/// </summary>
	private void loadSettingsFromJson(string jsonString){
		JSONObject json = new JSONObject(jsonString);
		JSONObject settings = json["gameplaydata"].GetField("settings");
		Globals.Instance.gameController.settingsProfile.loadJson(settings);
	}

	/// <summary>
	/// Each pass picks a random hue at full saturation, brightness and alpha, waits one second,
	/// then starts itself again. StopAllCoroutines ends the cycle.
	/// </summary>
	IEnumerator Recolor(){
		HSBColor hsbcolor = new HSBColor(Random.Range(0.0f,1.0f),1,1,1);
		targetColor = HSBColor.ToColor(hsbcolor);
		yield return new WaitForSeconds(1);
		StartCoroutine("Recolor");
	}

	void Update () {
		// Same easing as the flash layers: a tenth of the gap per frame. It is tied to frame
		// count, so at 30 fps the color settles half as fast in real time as at 60.
		_currentColor += new Color((targetColor.r - _currentColor.r)/smooth,(targetColor.g - _currentColor.g)/smooth,(targetColor.b - _currentColor.b)/smooth,(targetColor.a - _currentColor.a)/smooth);
		setColor(_currentColor);
	}

	public void setColor(Color col){
		playButton.color = col;
	}

	/// <summary>
	/// Timeline after a press: the flash spawns at 0.01 s; preload and transition-in start at 0.1
	/// s; the legend opens at 0.4 s. The button is disabled so the sequence can't start twice.
	/// </summary>
	public void PlayPressed(){
		StopAllCoroutines();
		NNAudio.playAudioOn("Audio/SFX/Events/ButtonClick",gameObject,Vector3.zero,0,1,1,0);
		bgColoring = true;
		playButton.GetComponent<Button>().interactable = false;
		Invoke("animation",0.01f);
		Invoke("afterAnimation",0.1f);
	}

	private void addBackgroundEffect(){
		int total = 10;
		// The loop runs from 0 to total inclusive, so it makes 11 layers. Layer i has scale 1 -
		// 0.02i (1.0 down to 0.8) and delay 0.01(10 - i). The smallest layer, which is black,
		// fires at once; the full-size layer fires last, at 0.1 s.
		for(int i = 0; i <= total; i ++){
			GameObject go = Prefabs.addPrefab("Prefabs/Animations/LogoBackground",effectTransform,Vector3.zero,1,false);
			LogoBackgroundScript background = go.GetComponent<LogoBackgroundScript>();
			background.initialScale = 1 - 0.02f*i;
			// Uses the button color at the moment of the press.
			Color col = (i == total) ? Color.black : _currentColor;
			background.ActivateWithDelay(col,0.01f*( total - i ));
		}
	}

	private void animation(){
		bgColoring = false;
		addBackgroundEffect();
	}

	private void afterAnimation(){
		preloadLegend();
		Invoke("delayedLegend",0.3f);
		Globals.Instance.scenesSwitcher.transitions.transitionIN(3,Color.black);
	}

	private void preloadLegend(){
		int level = Globals.Instance.gameController.lastStage;
		// i runs from lastStage-1 to lastStage+1, and the name adds 1. For lastStage 3 that loads
		// Stage3, Stage4 and Stage5. The loaded objects are discarded; this only brings them into
		// memory early.
		for(int i = level - 1 ;  i <= level + 1; i ++){
			Resources.Load("Prefabs/Legend/Stages/Stage"+(i+1));
		}
		Resources.Load("Prefabs/Popups/LivesPopup");
		Resources.Load("Prefabs/Spark1");
		Resources.Load("Prefabs/Legend/LegendTitle");
		Resources.Load("Prefabs/Loading");
	}

	private void delayedLegend(){
		bgColoring = false;
		enableParticles(false);
		disappear(0.1f,1.5f);
		// closingOthers is false, so this scene is not destroyed at once and can play its own
		// disappear.
		Globals.Instance.scenesSwitcher.openSceneName("LEGEND",1,false,2);
	}

	public void StopPressed(){
		iTween.ShakeScale(gameObject,Vector3.one/20,0.5f);
	}

	public override void appearingStarted(){
		base.appearingStarted();
	}

	public override void appearingUpdated (float value){
		base.appearingUpdated (value);
		logoCanvasGroup.alpha = value;
	}

	/// <summary>
	/// Also stops a pending downloadConfig, so a download still in flight is neither applied nor
	/// saved.
	/// </summary>
	public override void disappearingStarted(){
		base.disappearingStarted();
		StopAllCoroutines();
		animator.Play("Out");
	}

	public override void disappearingUpdated (float value){
		base.disappearingUpdated(value);
		logoCanvasGroup.alpha = value;
	}

	/// <summary>
	/// Clears the switcher's reference before destroying itself and starts the transition back out.
	/// The base method is not called.
	/// </summary>
	public override void disappearingCompleted(){
		Debug.Log("<color=cian>logo disappearing completed</color>");
		Globals.Instance.scenesSwitcher.logoScene = null;
		Globals.Instance.scenesSwitcher.transitions.transitionOUT(3,2);
		Destroy(gameObject);
	}

	public void FBLoginWithButton(Button button){
		Globals.Instance.fbController.FBLoginWithButton(button);
	}

	private void enableParticles(bool _enabled = true){
		enableEmission(_enabled);
	}

	/// <summary>
	/// Turns emission on or off in every particle system under logoParticles.
	/// </summary>
	private void enableEmission(bool _enabled){
		ParticleSystem[] systems = logoParticles.GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem system in systems){
			system.enableEmission = _enabled;
		}
	}
}
