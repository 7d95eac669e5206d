/*
 * Registers itself globally, sets the frame rate and opens the logo scene. Scenes are looked up as
 * children by name or created from prefabs. Non-persistent scenes are destroyed before another
 * scene opens. The score scene is instead loaded additively as a level and then re-parented under
 * this object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScenesSwitcher : MonoBehaviour
{

    public Camera mainCamera;
    public Camera UICamera;

    public LogoScene logoScene;
	public LegendScene legendScene;
	public GameplayScene gameplayScene;
	public ScoreScene scoreScene;


    public UIScene currentScene;

    private List<UIScene> activeScenes;
    private UIScene[] scenes;

	public GameObject cover;

    public Canvas sharedUICanvas;
    private CanvasGroup sharedCanvasGroup;

	public Transitions transitions;

    void Awake(){
        // 60 fps when Device.Quality is at least 5, otherwise 30.
        Application.targetFrameRate =  (Device.Quality >= 5)?60:30;
        Globals.Instance.scenesSwitcher = this;

    }
    // Use this for initialization
    void Start()
    {
        // A snapshot of the four fields at Start. Later assignments to those fields are not seen
        // by destroyNonPersistentScenes.
        scenes = new UIScene[]{logoScene,legendScene,gameplayScene,scoreScene};
        sharedCanvasGroup = sharedUICanvas.GetComponent<CanvasGroup>();
        preloadEverythingNeeded();
        openSceneName("LOGO",0.3f);
    }

    void preloadEverythingNeeded(){
        Resources.Load("Prefabs/Scenes/LOGO");
    }

    // Update is called once per frame
    void Update()
    {
		if (Input.GetKeyDown (KeyCode.Escape)) 
		{
			Application.Quit ();
		}
    }

	public void openGamePlay(){
		openSceneName("GAMEPLAY",0);
	}

    /// <summary>
    /// Finds a child named sceneName, or instantiates Prefabs/Scenes/&lt;sceneName&gt; and renames
    /// it so later calls find the same instance. delay and appearingTime are passed straight to
    /// appear.
    /// </summary>
    public void openSceneName(string sceneName,float delay = -1,bool closingOthers = true,float appearingTime = -1){
		Debug.Log("openSceneName "+sceneName);
		if(closingOthers){
			destroyNonPersistentScenes();
		}
		Transform t = transform.Find(sceneName);
		UIScene s = null;
		if(t != null){
			s = transform.Find(sceneName).GetComponent<UIScene>();
		}
		if(t == null){
			Debug.Log("adding scene from prefab "+sceneName);
			GameObject go = Prefabs.addPrefab("Prefabs/Scenes/"+sceneName,transform,Vector3.zero,1,false);
			go.name = sceneName;
			s = go.GetComponent<UIScene>();
		}
		Debug.Log("scene to change to = "+s);
		s.appear(delay,appearingTime);
		currentScene = s;
    }

    public void destroyNonPersistentScenes(){
        foreach(UIScene s in scenes){
            // Unity objects compare equal to null once destroyed, so scenes already gone are
            // skipped.
            if(s!=null && !s.persistent){
                Destroy(s.gameObject);
            }
        }
    }

	public void fadeCoverTo(float to){
	}

	private void coverFading(float value){
	}

	public virtual void coverFadingCompleted(){
	}

    public void gotoMap(float delay = 0){
		// Marking gameplay non-persistent lets openSceneName destroy it while opening the legend.
		Globals.Instance.scenesSwitcher.gameplayScene.prepareForDisappearing(0);
		Globals.Instance.scenesSwitcher.gameplayScene.persistent = false;
		Globals.Instance.scenesSwitcher.openSceneName("LEGEND",delay);
	}

    public void gotoMapAndNextLevel(){
		Globals.Instance.gameController.lastMapPointSelected = null;
        openSceneName("LEGEND");
        legendScene.prepareAutoLevelChangeTo();
    }

	GameplayModule module;
	/// <summary>
	/// The module is kept in a field because Invoke cannot pass arguments. A second call before the
	/// delay ends replaces it.
	/// </summary>
	public void CreateScoreFromModule(GameplayModule _module, float delay = 0){
		Debug.Log("CreateScoreFromModule");
		module = _module;

		Invoke("CreateScore", delay);
	}

	private void CreateScore(){
		UnityEngine.AsyncOperation async = Application.LoadLevelAdditiveAsync("Score");
		StartCoroutine(LoadLevelCoroutine(async));
	}

	/// <summary>
	/// Progress is logged before waiting, so it shows the starting value. After loading, the object
	/// named SCORE is re-parented, shown and then started with the stored module.
	/// </summary>
	IEnumerator LoadLevelCoroutine(AsyncOperation async){
        Debug.Log( "Loading: "+ async.progress*100);
		yield return async;
        
        Debug.Log("Loaded Score");
		scoreScene = GameObject.Find("SCORE").GetComponent<ScoreScene>();
		scoreScene.transform.SetParent(transform);
		scoreScene.appear(0,-1);
		scoreScene.StartManually(module);
    }
}
