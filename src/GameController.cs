/*
 * Holds session state shared through Globals and keeps settings in PlayerPrefs. Start calls Load,
 * which reads volumes, legend position, last stage and the last logged-in id, then loads the user
 * profile and falls back to the saved id when the profile has none. Save writes the same keys
 * back. Other components use this class to check lives and to start delayed coroutines, and
 * OnLoggedIn records a Facebook id that Save later stores.
 */
using System.Collections;
using System.Collections.Generic;
using Parse;
using UnityEngine;
using Facebook.Unity;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
	public MapPoint lastMapPointSelected;
	public int lastStage;

	public UserProfile userProfile;
	public SettingsProfile settingsProfile;

	private GameObject googlePlayGameObject;
	private GooglePlay googlePlay;

	public float legendTargetY = 1f;
	public int soundsVolume = 1;
	public int musicVolume = 1;

	public GameLevelConfig levelConfig = new GameLevelConfig();

	public string lastLoggedId = string.Empty;

    private void Awake()
    {
    }

	// Use this for initialization
	void Start () {
		Load();

        Analytica.logEvent("GameStart", null);
	}

	public void Load () {
		Debug.Log("--------------------- GAMECONTROLLER LOAD ");

		// These defaults apply when a key is absent, so a fresh install gets legendTargetY 0, both
		// volumes 1 and lastStage 1.
		legendTargetY = PlayerPrefs.GetFloat("legendTargetY", 0);
		soundsVolume = PlayerPrefs.GetInt("soundsVolume", 1);
		musicVolume = PlayerPrefs.GetInt("musicVolume", 1);


        lastLoggedId = PlayerPrefs.GetString("lastLoggedId", string.Empty);

        lastStage = PlayerPrefs.GetInt("lastStage", 1);

		// The id fallback below reads userProfile.data, so it has to run after userProfile.Load.
		userProfile.Load();

        //if there is no userId and previously there was logged userId, then set it.
        if (userProfile.data.userId == string.Empty)
        {
            userProfile.data.userId = lastLoggedId;
        }

        Debug.Log("Last Logged Id = " + userProfile.data.userId);

        if (FB.IsLoggedIn)
        {
            Globals.Instance.fbController.fbLoggedIn();
        }
	}

	public void Save () {
		Debug.Log("--------------------- GAMECONTROLLER SAVE ");

		PlayerPrefs.SetFloat("legendTargetY", legendTargetY);
		PlayerPrefs.SetInt("soundsVolume", soundsVolume);
		PlayerPrefs.SetInt("musicVolume", musicVolume);

        PlayerPrefs.SetString("lastLoggedId", lastLoggedId);

		PlayerPrefs.SetInt("lastStage", lastStage);

		// PlayerPrefs.Save writes the keys to disk now, instead of waiting for a normal
		// application quit.
		PlayerPrefs.Save();
	}

	// Update is called once per frame
	void Update () {
		
	}

	public void AddChildCoroutine(IEnumerator coroutineMethod, float delay = 0)
	{
		StartCoroutine(startCoroutineDelayed(coroutineMethod, delay));
	}

	private IEnumerator startCoroutineDelayed(IEnumerator coroutineMethod, float delay)
	{
		// A zero delay skips the wait, so the coroutine starts in the same frame. It runs on this
		// controller, not on the caller.
		if (delay != 0) yield return new WaitForSeconds(delay);


		StartCoroutine(coroutineMethod);
	}

	public bool userDoesHaveLives()
    {
		// checkHearts is called before the count is read. The method returns false only when
		// heartsNum is below 1 and lives are not unlimited, so 0 hearts with unlimitedLives true
		// still returns true.
		userProfile.checkHearts();
		if (userProfile.data.heartsNum < 1 && !userProfile.data.unlimitedLives)
        {
            Debug.Log("NO LIVES! PLEASE WAIT " + userProfile.secondsUntilNextHeart());
			return false;
		}
        return true;
	}

	public void OnHideUnity(bool isGameShown)
	{
		string mainEvent = "GameFocused";
		Dictionary<string, string> eventProperties = new Dictionary<string, string>();
		eventProperties.Add("enabled", isGameShown.ToString());

        Analytica.logEvent(mainEvent, eventProperties);
	}

    public void OnLoggedIn()
    {
        // Needs a current Facebook access token. The id becomes both userId and lastLoggedId, and
        // Save persists lastLoggedId so Load can restore it.
        string id = AccessToken.CurrentAccessToken.UserId;

        Debug.Log("logged user ID = " + id);

        userProfile.data.avatar = UserProfile.getAvatarUrlById(id);
        userProfile.data.userId = id;
        lastLoggedId = id;
    }

    private IEnumerator loadAvatar()
    {
        WWW url = new WWW(userProfile.data.avatar);
        Texture2D textFb2 = new Texture2D(200, 200, TextureFormat.DXT5, false);
        yield return url;
        url.LoadImageIntoTexture(textFb2);

        Image img = GameObject.FindObjectOfType<Image>();
        img.sprite = Sprite.Create(textFb2, new Rect(0, 0, 200, 200), new Vector2(0, 1), 1);
    }
}
