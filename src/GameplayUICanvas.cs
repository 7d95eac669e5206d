/*
 * Runs the in-game HUD: the next-number panel, the pause button, the countdown text and the
 * timeline bar on the under-canvas, all tinted from a level colour config. Start hides everything,
 * UIprepare resets the panel, number, slide state and timer bar, and show fades the canvas alpha
 * and slides the pause button and next-number panel in. Fades and slides are iTween value tweens
 * whose onupdate callbacks store currentlyAppeared and interfaceShowedValue, so each new tween
 * starts from wherever the previous one stopped.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameplayUICanvas : MonoBehaviour {

    [SerializeField]
    NNCamera UICamera;
    [SerializeField]
    Text nextNumberText;
    [SerializeField]
    Text timeLeft;
    [SerializeField]
    Image timeLeftBg;
    [SerializeField]
    Image pauseIcon;
    [SerializeField]
    Image nextNumberBg;

    public PausePanel pausePanel;
    public RectTransform nextNumberTransform;
    public UnderGameplayCanvas underCanvas;

    RectTransform rect;
    
    CanvasGroup canvasGroup;
    
    public Canvas mainCanvas;
    public Button pauseButton;
    [SerializeField] NextNumberPanel nextNumberPanel;
    RectTransform pauseButtonTransform;
	/// <summary>
	/// Start leaves the HUD transparent with the slide state at 0 and the pause panel hidden at
	/// once.
	/// </summary>
	void Start () {
        
        canvasGroup = GetComponent<CanvasGroup>();
        nextNumberTransform = nextNumberPanel.GetComponent<RectTransform>();
		canvasGroup.alpha = 0;
        interfaceShowedValue = 0;
        pausePanel.show(false, 0f);
	}

    public void StartManually()
    {
        iTween.Stop(gameObject);
        // interfaceShowingValue writes through pauseButtonTransform, so this must run before any
        // slide tween updates; UIprepare calls it first.
        pauseButtonTransform = pauseButton.GetComponent<RectTransform>();
        pausePanel.StartManually();
    }

    public void setColorConfig(GameLevelConfig config)
    {
        underCanvas.StartManuallyWithColorConfig(config);
        pausePanel.setConfig(config);
        nextNumberPanel.setColor(config.uiColor);
        nextNumberBg.color = config.chunkmainColor;
        pauseIcon.color = config.uiColor;
        pauseButton.GetComponent<Image>().color = config.chunkmainColor;
        timeLeft.color = config.uiColor;
        timeLeftBg.color = config.chunkmainColor;
    }
	
    float currentlyAppeared;
	// Update is called once per frame
	void Update () {
	
	}

    float interfaceShowedValue;
    /// <summary>
    /// Stopping every tween on this object also cancels a running animateSecondsTo, whose tween
    /// lives here too, but not the canvas fade, which runs on the next-number panel.
    /// </summary>
    public void interfaceShow(bool toshow) {
        iTween.Stop(gameObject);
        scaleFactor = GetComponent<Canvas>().scaleFactor;
        iTween.ValueTo(gameObject, iTween.Hash(
            "name", "InterfaceShowing",
            "from", interfaceShowedValue,
            "to", toshow ? 1 : 0,
            "time", 0.2f,
            "delay", 0,
            "onupdatetarget", gameObject,
            "onupdate", "interfaceShowingValue",
            "easetype", iTween.EaseType.easeInOutCirc
        ));
    }

    float scaleFactor;
    public void interfaceShowingValue(float value) {
        interfaceShowedValue = value;
        scaleFactor = GetComponent<Canvas>().scaleFactor;
        Vector2 fieldBorders = Globals.Instance.scenesSwitcher.gameplayScene.field.fieldBorders;
        // Half the screen width left beside the field, in canvas units: with a 1080 pixel screen,
        // a field 720 wide and scaleFactor 2, width is (1080-720)/2/2 = 90, so the pause button
        // sits at x -90 and the next-number panel at 90-6.5 = 83.5.
        float width = (Screen.width-fieldBorders.x)/2/scaleFactor;
        // At value 0 both elements sit 300 units above their shown y of -64; at value 1 the shift
        // is 0.
        float shiftX = (1 - value) * 300;
        pauseButtonTransform.anchoredPosition = new Vector2(-width, -64f + shiftX);
        nextNumberTransform.anchoredPosition = new Vector2(width-13/scaleFactor, -64f + shiftX);
    }

	public void UIprepare() {
        Debug.Log("Gameplay UI prepare "+Time.time);
		StartManually ();
        setNextNumber(1);
        interfaceShow(false);
        setTimelinePercent(1);
	}

	private void UIpreparing(Vector3 value) {
		Debug.Log ("preparing ui "+value);
	}

	public void show(bool toshow = true, float delay=0) {
        Debug.Log("Gameplay UI show");
        iTween.Stop(nextNumberPanel.gameObject);
        // The fade tween is tied to the next-number panel while its callbacks go to this object,
        // so interfaceShow below can stop its own tween without cutting this fade.
        iTween.ValueTo(nextNumberPanel.gameObject, iTween.Hash(
            "name", "CanvasAppearing",
            "from", currentlyAppeared,
            "to", toshow ? 1 : 0,
            "time", 1.0f,
            "delay", delay,
            "onupdatetarget", gameObject,
            "onupdate", "onFadingUpdated",
            "easetype", iTween.EaseType.easeInOutCirc,
            "onstart", "onFadingStarted",
            "onstarttarget", gameObject,
            "oncomplete", "OnFadingCompleted",
            "oncompletetarget", gameObject
        ));

        interfaceShow(toshow);
	}

    void onFadingStarted() {
    }

    void onFadingUpdated(float value) {
        currentlyAppeared = value;
        canvasGroup.alpha = value;
    }

    void OnFadingCompleted() {
    }


    public void setNextNumber(int next) {
        nextNumberPanel.number.text = next.ToString();
    }

    public void correct() {
        iTween.Stop(nextNumberText.gameObject);
        // Stopping a punch leaves the scale wherever it was mid-punch, so the scale is reset first
        // or the next punch would start from a distorted size.
        nextNumberText.transform.localScale = Vector3.one;
        iTween.PunchScale(nextNumberText.gameObject, new Vector3(1, 1, 0)/2, 0.5f);
    }

    public void incorrect() {
        // Only the punch stops: the canvas fade runs on the same object.
        iTween.Stop(nextNumberPanel.gameObject, "punch");
        nextNumberPanel.transform.localScale = Vector3.one;
        iTween.PunchScale(nextNumberPanel.gameObject, new Vector3(1, 1, 0)/2, 0.5f);
    }

    float seconds;

    public void setSecondsLeft(float _seconds) {
        // Negative values, such as an overshooting countdown, are shown as zero.
        if (_seconds < 0) { seconds = 0; }
        else { seconds = _seconds; }
        timeLeft.text = Utils.FloatToTime(seconds, "00.00");
    }

    public void animateSecondsTo(float _to) {
        // The tween starts from the last shown value, which setSecondsLeft keeps updating, then
        // timerAnimated punches the text once it lands.
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", seconds,
            "to", _to,
            "time", 0.75f,
            "easetype", iTween.EaseType.easeInOutCirc,
            "oncomplete", "timerAnimated",
            "oncompletetarget", gameObject,
            "onupdate", "setSecondsLeft",
            "onupdatetarget", gameObject
        ));
    }

    void timerAnimated() {
        iTween.PunchScale(timeLeft.gameObject, Vector3.one, 0.75f);
    }
	
	public void setTimelinePercent(float percent) {
        // Only the lower bound is clamped; values above 1 go to the under-canvas unchanged.
        if (percent < 0) { percent = 0; }
		underCanvas.setBGPercent(percent);
	}

    public void finish() {
        nextNumberText.text = string.Empty;
        iTween.PunchScale(nextNumberPanel.gameObject, new Vector3(2, 2, 0), 1.5f);
    }
}
