/*
 * Runs the slide-down settings panel of the map screen with its button row, music and sound
 * toggles, Facebook login, about popup and purchase restore. The appearing value drives
 * onAppearingUpdated, which moves the panel's anchored y from -600 at 0 to 0 at 1 and dims the
 * backdrop up to a third. Start caches the controller, canvas group and transforms and wires the
 * toggles, so it must precede startManually, which pushes the panel below its closed spot, fades
 * the button row in and syncs the toggles. toggleSettings flips open and closed.
 */
using UnityEngine;
using UnityEngine.UI;

public class Settings : AppearingDisappearingObject {
    
    bool opened = false;
    RectTransform rectTransform;

    float height = 600;
    [SerializeField]
    CanvasGroup bg;
    [SerializeField]
    RectTransform bgTransform;
    [SerializeField]
    RectTransform settingsButtonTransform;

    [SerializeField]
    RectTransform boostsSetTransform;
    public LivesSet livesSet;
    public BoostsSet boostsSet;
    RectTransform livesSetTransform;

    [SerializeField]
    TwoIconsToggle musicToggle, soundsToggle;
    GameController gameController;

    CanvasGroup canvasGroup;
    float currentSoundsVolume;

    LegendScene legendScene;

    [SerializeField] Button fblogin;
    [SerializeField] Button aboutButton, restoreButton;

    // Use this for initialization
    void Start () {
        legendScene = Globals.Instance.scenesSwitcher.legendScene;

        gameController = Globals.Instance.gameController;
        canvasGroup = GetComponent<CanvasGroup>();

        Input.simulateMouseWithTouches = true;
        rectTransform = GetComponent<RectTransform>();
        // The panel height also fixes the slide distance used in onAppearingUpdated.
        rectTransform.sizeDelta = new Vector2(0, height);

        livesSetTransform = livesSet.GetComponent<RectTransform>();
        // The backdrop is made taller than the screen by the panel height.
        bgTransform.sizeDelta = new Vector2(0, Screen.height + height);

        defaultTransitionIn = iTween.EaseType.easeInOutQuad;
        defaultTransitionOut = iTween.EaseType.easeInQuad;
        animationTime = 0.35f;

        musicToggle.toggleDelegate = musicToggleAction; 
        soundsToggle.toggleDelegate = soundsToggleAction;

        onShowingUpdated(0);
        onAppearingUpdated(0);
	}
	
    public void startManually() {
        setBgTouchable(false);
        appearing = 0;
        isEnabled = true;
        // hideDeep puts the panel at value -0.5, half a panel lower than closed, which also raises
        // the button row as worked out in onAppearingUpdated.
        hideDeep();
        opened = false;
        canvasGroup.alpha = 0;
        show(true);

        // Assigning isOn calls the delegates wired in Start, so this sync also saves both volumes,
        // starts the music fade in or out and starts a sounds fade.
        musicToggle.isOn = gameController.musicVolume == 0 ? false : true;
        soundsToggle.isOn = gameController.soundsVolume == 0 ? false : true;
        // The sounds fade started by isEnabled above used the previous currentSoundsVolume as its
        // start; from here the tracked value is the saved one.
        currentSoundsVolume = gameController.soundsVolume;
    }

    public void show(bool toshow) {
        iTween.Stop(settingsButtonTransform.gameObject);
        // The tween runs on the button object, so iTween.Stop(gameObject) in the toggle code does
        // not cancel this fade.
        iTween.ValueTo(settingsButtonTransform.gameObject, iTween.Hash(
			"from", canvasGroup.alpha,
			"to", toshow ? 1f : 0f,
			"time", animationTime,
			"onupdate","onShowingUpdated",
			"onupdatetarget",gameObject,
			"easetype", defaultTransitionIn
		));
        if (toshow) { updateButtons(); }
    }

    public void toggleFacebook()
    {
        if (Facebook.Unity.FB.IsLoggedIn)
        {
            Globals.Instance.parseController.ParseFBLogout();
        }
        else
        {
            Globals.Instance.fbController.LoginToFaceBook(FBLoginCallback);
        }
        // The button state is refreshed at once and again in FBLoginCallback when the login reply
        // arrives.
        updateButtons();
    }

    void FBLoginCallback(Facebook.Unity.IResult result)
    {
        Debug.Log("login from settings = " + result.RawResult);
        updateButtons();
        // Buttons are refreshed before the shared login handler runs, and the legend scene update
        // comes last.
        Globals.Instance.fbController.FBLoginCallback(result);
        Globals.Instance.scenesSwitcher.legendScene.legendUpdate(5f);
    }

    public void updateButtons()
    {
        // Only the restore button is touched, re-enabled even if a restore is still waiting.
        restoreButton.interactable = restoreButton.enabled = true;
    }

    void onShowingUpdated(float value) {
		canvasGroup.alpha = value;
    }

    void musicToggleAction(bool value) {
        Debug.Log("music toggle "+value);
        float mvalue = value ? 1: 0;
        // Volume is stored as an integer 0 or 1 and saved at once.
        gameController.musicVolume = (int)mvalue;
        gameController.Save();
            
        Audio audio = Globals.Instance.audio;

        if (value) { audio.musicLegend.appear(0, mvalue); }
        else { audio.musicLegend.disappear(0); }
    }

    void soundsToggleAction(bool value) {
        Debug.Log("sounds toggle "+value);
        float mvalue = value ? 1 : 0;
        gameController.soundsVolume = (int)mvalue;
        gameController.Save();
        legendSoundsVolumeTo(mvalue);
    }

    public void legendSoundsVolumeTo(float targetVolume) {
        // The fade runs on the sounds toggle, so it and the panel slide on this object do not
        // stop each other.
        iTween.Stop(soundsToggle.gameObject);
        iTween.ValueTo(soundsToggle.gameObject, iTween.Hash(
			"from", currentSoundsVolume,
			"to", targetVolume,
			"time", animationTime,
			"onupdate", "onSoundsVolumeUpdated",
			"onupdatetarget", gameObject,
			"easetype", iTween.EaseType.linear
		));
    }

    void onSoundsVolumeUpdated(float value) {
        // Keeping the current value lets a new fade start where the last one stopped instead of
        // jumping.
        currentSoundsVolume = value;
        legendScene.setVolumeForAllAudioSources(value);
    }


    // Update is called once per frame
	void Update () {
	}

    public void close() {
        // Only an open panel toggles, so close on a closed panel does nothing.
        if (opened) { toggleSettings(); }
    }

    public void hideDeep() {
        onAppearingUpdated(-0.5f);
    }

    public bool isEnabled { 
        set {
            settingsButtonTransform.GetComponent<Button>().interactable = value;
            // Disabling fades legend sounds to 0; enabling fades them back to the saved volume.
            if (value) { legendSoundsVolumeTo(gameController.soundsVolume); }
            else { legendSoundsVolumeTo(0); }
        }
    }

    public void toggleSettings() {
        // The flag flips before the sound and tween are chosen, so both follow the new state.
        opened = !opened;

        if (opened) { NNAudio.playAudioOn("Audio/SFX/Events/SettingsIn", legendScene.gameObject, Vector3.zero, 0f, 1f, 1f, 0f); }
        else { NNAudio.playAudioOn("Audio/SFX/Events/SettingsOut", legendScene.gameObject, Vector3.zero, 0f, 1f, 1f, 0f); }

        iTween.Stop(gameObject);
        if (opened) { appear(0, 1); }
        if (!opened) { disappear(0); }
        // The backdrop blocks touches only while open, so taps outside the panel reach it instead
        // of the scene below.
        setBgTouchable(opened);
    }

    public override void onAppearingUpdated(float value) {
        base.onAppearingUpdated (value);
        rectTransform.anchoredPosition = new Vector2(0, -height*(1-value));
        bg.alpha = value/3;

        Vector2 delta = new Vector2(70, 50);
        // For values 0 to 1 the panel term and clamp cancel, so the row stays at y 50; outside
        // that range it moves: at -0.5 the panel is at -900 and fyDelta is 50+900-600 = 350.
        float fyDelta = delta.y - rectTransform.anchoredPosition.y + height * (Mathf.Clamp01(value) - 1);
        settingsButtonTransform.anchoredPosition = new Vector2(-delta.x, fyDelta);
        livesSetTransform.anchoredPosition = new Vector2(delta.x, fyDelta);
        boostsSetTransform.anchoredPosition = new Vector2(0, fyDelta);
    }

    void setBgTouchable(bool value) {
        bg.interactable = bg.blocksRaycasts = value;
    }

    public void about()
    {
        Debug.Log("about");
        GameObject aboutPopup = Prefabs.addPrefab("Prefabs/Popups/About/AboutPopup", Globals.Instance.scenesSwitcher.sharedUICanvas.transform, Vector3.zero, 1f, false);
        AboutPopup ap = aboutPopup.GetComponent<AboutPopup>();
        RectTransform rt = aboutPopup.GetComponent<RectTransform>();
        // Zero offset and size delta make the popup match its anchor rect on the shared canvas.
        rt.anchoredPosition = Vector2.zero;
        rt.sizeDelta = Vector2.zero;
    }

    public void restore()
    {
        // The button stays off until results arrive or the two-second fallback below fires.
        restoreButton.interactable = restoreButton.enabled = false;
        StoreManager sm = Globals.Instance.storeManager;
        sm.OnProductRestored = (products) =>
        {
            OnRestoredItems(products);
        };
        Billing.Instance.restoreItems();
        // If no result arrives within two seconds the button is re-enabled; a later result still
        // runs OnRestoredItems.
        Invoke("OnRestoreCancelled", 2);
    }

    private void OnRestoredItems(string[] itemIDs)
    {
        // The fallback timer is cancelled first so it cannot fire after a result.
        CancelInvoke("OnRestoreCancelled");
        Debug.Log("RESTORE from Settings");
        foreach (string itemID in itemIDs)
        {
            // Only this one product ID unlocks anything; other restored IDs are ignored.
            if (itemID == "evrerel.next2.endlesslives")
            {
                Globals.Instance.gameController.userProfile.data.unlimitedLives = true;
                Globals.Instance.parseController.UpdateParseUser();
                Globals.Instance.gameController.userProfile.Save();
            }
        }
        // An empty result re-enables the button at once, as the fallback would.
        if (itemIDs.Length == 0)
        {
            OnRestoreCancelled();
        }
        Analytica.logEvent("InAppRestored", null);
    }

    private void OnRestoreCancelled()
    {
        restoreButton.interactable = restoreButton.enabled = true;
    }


}
