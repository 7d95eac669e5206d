/*
 * Slides a pause panel up and down inside the gameplay UI canvas and sends the player's pause-menu
 * choices either to a level replay or back to the legend map. Start collects the child buttons,
 * StartManually takes references from the global scene switcher and the canvas, and show(false, 0)
 * then parks the panel at its closed offset. show moves the panel with an iTween value tween whose
 * callbacks write the panel's anchored Y, and the animating flag blocks further calls until the
 * tween completes. Both exits reach their scene change through a delayed Invoke, so the closing
 * slide runs before the scene changes.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PausePanel : MonoBehaviour
{
    /// <summary>
    /// Last Y written by onValueUpdate; each new tween starts from it, so a reversed slide
    /// continues from where the panel currently is.
    /// </summary>
    private float currentY;
    private RectTransform rectTransform;
    public Canvas parentCanvas;
    [SerializeField]
    private GameplayUICanvas gameplayUICanvas;
    private List<RectTransform> buttons = new List<RectTransform>();
    private List<Vector2> anchoredPositions = new List<Vector2>();
    private float scaleFactor = 1f;
    public Text gamePaused;
    public Transform buttonsTransform;
    /// <summary>
    /// Set while a slide runs and cleared by onValueComplete; while it is set, show ignores every
    /// call.
    /// </summary>
    private bool animating;
    private bool ready;
    private GameplayScene gs;
    private bool _toShow;
    /// <summary>
    /// Closed offset, equal to the panel's height; the open position is Y = 0.
    /// </summary>
    private float closedPositionY;

    void Start()
    {
        foreach (Button buttonButton in buttonsTransform.GetComponentsInChildren<Button>())
        {
            RectTransform buttonRect = buttonButton.GetComponent<RectTransform>();
            buttons.Add(buttonRect);
            anchoredPositions.Add(buttonRect.anchoredPosition);
        }
        StartManually();
        // Zero time moves the panel to the closed offset without a tween or sound.
        show(false, 0);
    }

    /// <summary>
    /// Must run before show, which reads rectTransform; it hides the button group and the title,
    /// and show turns both back on.
    /// </summary>
    public void StartManually()
    {

        gs = Globals.Instance.scenesSwitcher.gameplayScene;
        parentCanvas = gameplayUICanvas.mainCanvas;
        rectTransform = GetComponent<RectTransform>();
        scaleFactor = parentCanvas.scaleFactor;
        buttonsTransform.gameObject.SetActive(false);
        gamePaused.gameObject.SetActive(false);
        gamePaused.text = Localization.Localize("GamePaused");
        ready = true;
    }

    public void setConfig(GameLevelConfig config)
    {
    }

    void Update()
    {
    }

    public void show(bool toshow, float time = 0.3f)
    {
        if (animating) return;

        _toShow = toshow;
        // Read on every call, so the closed offset follows the panel's current height.
        closedPositionY = rectTransform.rect.height;
        buttonsTransform.gameObject.SetActive(true);
        gamePaused.gameObject.SetActive(true);

        Animator anim = GetComponent<Animator>();
        if (anim != null)
        {
            anim.Play(_toShow ? "In" : "Out");
        }

        // With zero time the panel always goes to the closed offset, whatever toshow is, and the
        // method returns before the sound plays.
        if (time == 0)
        {
            onValueUpdate(closedPositionY);
            return;
        }
        else
        {
            iTween.Stop(gameObject);
            iTween.ValueTo(gameObject, iTween.Hash("name", "PauseShowing", "from", currentY, "to", (toshow ? 0 : closedPositionY), "time", time, "delay", 0.01f,
                                        "onstart", "onValueStart", "onstarttarget", gameObject,
                                        "onupdate", "onValueUpdate", "onupdatetarget", gameObject,
                                        "oncomplete", "onValueComplete", "oncompletetarget", gameObject,
                                        "easetype", iTween.EaseType.easeInOutCubic));
            // Set here as well as in onValueStart because the tween has a 0.01 s delay, and a
            // second call during that gap would otherwise pass the guard.
            animating = true;
        }


        string clip = "Audio/SFX/Events/PauseIn";

        if (!_toShow)
            clip = "Audio/SFX/Events/PauseOut";
        NNAudio.playAudioOn(clip, Globals.Instance.scenesSwitcher.gameObject, Vector3.zero, 0.3f, 1f, 0.2f, 0f);

    }

    private void onValueStart()
    {
        animating = true;
    }

    private void onValueUpdate(float value)
    {
        currentY = value;
        rectTransform.anchoredPosition = new Vector2(0, currentY);
    }

    private void onValueComplete()
    {
        animating = false;
    }

    public void restart()
    {
        if (Globals.Instance.gameController.userProfile.data.unlimitedLives)
        {
            prepareReplay();
        }
        else
        {
            addliveLostPopup(true);
        }
    }



    public void addliveLostPopup(bool torestart)
    {
        // noLost is true while the gameplay module's nextNumber is 3 or less; in that case leaving
        // needs no popup.
        bool noLost = Globals.Instance.scenesSwitcher.gameplayScene.gameplayModule.nextNumber <= 3;

        if (Globals.Instance.gameController.userProfile.data.unlimitedLives || noLost)
        {
            if (torestart)
            {
                if (noLost)
                    Globals.Instance.gameController.userProfile.data.attemptsOnLastLevel = Mathf.Max(0, Globals.Instance.gameController.userProfile.data.attemptsOnLastLevel - 1);
                prepareReplay();
                

            }
            else
                map();

            return;
        }

            GameObject newPopup = Prefabs.addPrefab("Prefabs/Popups/ReplayForLifePopup", gameplayUICanvas.transform, Vector3.zero, 1f, false);
        RectTransform newPopupTransform = newPopup.GetComponent<RectTransform>();
        // Zero offsets stretch the popup over the whole gameplay UI canvas.
        newPopupTransform.offsetMin = newPopupTransform.offsetMax = Vector2.zero;

        ReplayForLifePopup addLivePopup = newPopup.GetComponent<ReplayForLifePopup>();
        addLivePopup.appear(0f, 1f);

        // Confirming replays only when restarting with at least one heart left; any other confirm
        // goes to the map.
        addLivePopup.yesDelegate = delegate () {

            if (torestart && Globals.Instance.gameController.userProfile.data.heartsNum > 0)
            {
                prepareReplay();
               
            }
            else
                map();

        };
    }

    /// <summary>
    /// The closing slide takes 0.3 s and the replay waits 0.5 s; gameReplay then calls show(false)
    /// again, which passes the animating guard by that time.
    /// </summary>
    void prepareReplay()
    {
        gameplayUICanvas.UIprepare();
        show(false);
        Invoke("gameReplay", 0.5f);
    }

    void hidePause()
    {
		show(false);
		Debug.Log ("pause hide animated");
    }

    void gameReplay()
    {
        hidePause();

        gs.prepareForDisappearing(0);
        Globals.Instance.scenesSwitcher.gameplayScene.gameReplay(false);
        Audio a = Globals.Instance.audio;
        // Returns the mixer to default mode, which RectangleTimer's blinking setter switches to
        // low-time mode.
        a.highPass(Audio.MixerModes.defaultMode);
    }

    public void map()
    {
        preloadLegend();

        Invoke("delayedGoToMap", 0.5f);
    }

    private void preloadLegend()
    {
        int lastLevel = Globals.Instance.gameController.lastStage;

        // Loads three Stage prefabs around the last stage: with lastStage 5, i runs from 4 to 6,
        // loading Stage5, Stage6 and Stage7.
        for (int i = lastLevel - 1; i <= lastLevel + 1; i++)
        {
            Resources.Load("Prefabs/Legend/Stages/Stage" + (i + 1));
        }
    }

    /// <summary>
    /// Runs 0.5 s after map. It hides the panel, sends the gameplay scene out over 0.6 s, swaps
    /// gameplay music for legend music, and brings the legend scene in.
    /// </summary>
    void delayedGoToMap()
    {
        hidePause();

        gs.prepareForDisappearing(0);
        gs.disappear(0.6f, -1);

        Audio a = Globals.Instance.audio;
        a.musicGameplay.disappear(0f);
        a.musicLegend.appear(0f, 1f);

        Globals.Instance.scenesSwitcher.legendScene.appearingTime = 2f;
        Globals.Instance.scenesSwitcher.legendScene.appear(0.5f, 2);
    }

}
