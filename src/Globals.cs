/*
 * Lazily built singleton that, on the first read of Instance, finds the scene's named controller
 * objects, loads the game controller and starts the analytics session; later reads return the same
 * object. Fields not filled here, such as fontsController, are set by the components themselves
 * when they start.
 */
using UnityEngine;

public class Globals
{
    static Globals sInstance;
    
    public float defaultAnimationTime = 0.4f;
    public Vector3 defaultCameraPosition = new Vector3(0.0f, 0, -200.0f);

    public float defaultChunkAlpha = 1.0f;
    public float bonusChunkAlpha = 0.8f;

    public GameObject cellPrefab;
    public Material cellMaterial;
    public TextureBanks textureBanks;
    public ScenesSwitcher scenesSwitcher;
    public Cameras cameras;
    public GameController gameController;
    public FBController fbController;
	public SFX sfx;
	public Audio audio;
    public FontsController fontsController;
    public ParseController parseController;
    public StoreManager storeManager;

    public static Globals Instance
    {

        get
        {
            if (sInstance != null)
            {
                return sInstance;
            }
            // sInstance is assigned before the lookups, so code that reads Instance during
            // gameController.Load gets this partly filled object instead of building a second one.
            sInstance = new Globals();
            // Each named object must exist in the loaded scene when Instance is first read.
            sInstance.cameras = GameObject.Find("Cameras").GetComponent<Cameras>();
            sInstance.scenesSwitcher = GameObject.Find("ScenesSwitcher").GetComponent<ScenesSwitcher>();
            sInstance.gameController = GameObject.Find("GameController").GetComponent<GameController>();
            sInstance.gameController.Load();
            sInstance.fbController = GameObject.Find("FBController").GetComponent<FBController>();
            sInstance.parseController = GameObject.Find("ParseController").GetComponent<ParseController>();
            sInstance.sfx = GameObject.Find("SFX").GetComponent<SFX>();
            sInstance.audio = GameObject.Find("AUDIO").GetComponent<Audio>();
            sInstance.storeManager = StoreManager.Instance;

            // Logging is switched on before the session starts, so the session start is logged as
            // well.
            global::Analytics.FlurryAndroid.SetLogEnabled(true);
            global::Analytics.Flurry.Instance.StartSession("YOUR_FLURRY_API_KEY_1", "YOUR_FLURRY_API_KEY_2");
            return sInstance;
        }
    }
}
