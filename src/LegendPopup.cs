/*
 * Level intro popup showing the level's title, a description of its game mode, and either the
 * friends leaderboard or a Facebook login button. appearWithConfig fills all of this. It runs
 * again after a login attempt so the panel matches the new login state. pressedPlay closes the
 * popup and asks the legend scene to load gameplay.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class LegendPopup : Popup
{
    public Button playButton;

    public Text title;

    public Text description;

    public FriendPanel friendsPanel;

    public RectTransform FBLogin;

    private Animator bgAnimator;

    public GameObject spark;

    private GameLevelConfig config;

    public void appearWithConfig(GameLevelConfig _config)
    {
        this.config = _config;
        this.appear(0f, 1f);
        this.title.text = LegendPopup.getTitleTextForConfig(this.config);
        this.description.text = LegendPopup.getDescriptionTextForConfig(this.config);
        // The leaderboard and the login button are mutually exclusive, and the current login state
        // chooses between them.
        this.friendsPanel.gameObject.SetActive(FB.IsLoggedIn);
        this.FBLogin.gameObject.SetActive(!FB.IsLoggedIn);
        if (FB.IsLoggedIn)
        {
            this.friendsPanel.loadAndShow(this.config, Globals.Instance.gameController.userProfile.friendsDatas);
        }
        this.bgAnimator = this.bgTransform.GetComponent<Animator>();
        this.bgAnimator.Play("In");
        this.Init();
        // Applies the fully hidden pose at once, so the popup does not first show at full size.
        this.onAppearingUpdated(0f);
    }

    public void login()
    {
        Globals.Instance.fbController.LoginToFaceBook(new FacebookDelegate<ILoginResult>(this.FBLoginCallback));
    }

    public void FBLoginCallback(IResult result)
    {
        if (FB.IsLoggedIn)
            Debug.Log("Logged in. ID: " + AccessToken.CurrentAccessToken.UserId + " with result " + result.RawResult);
        Globals.Instance.fbController.FBLoginCallback(result);
        this.appearWithConfig(this.config);
        Globals.Instance.scenesSwitcher.legendScene.legendUpdate(5f);
    }

    public override void onAppearingStarted()
    {
        base.onAppearingStarted();
        this.spark.SetActive(false);
        this.spark.GetComponent<StartPrefabDelay>().enabled = false;
    }

    public override void onAppearingCompleted()
    {
        base.onAppearingCompleted();
        this.spark.SetActive(true);
        this.spark.GetComponent<StartPrefabDelay>().enabled = true;
    }

    public override void onAppearingUpdated(float value)
    {
        this.bggroup.alpha = 1f;
        this.appearing = value;
        // value runs from 0 to 1. The popup tilts by (1 - value) * 30 degrees, with the sign
        // chosen by zooming, and its scale follows value. Example: 0.5 gives a 15 degree tilt at
        // half size. The background group fades with value only while bgLocked is set.
        this.popupTransform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, (1f - value) * 30f * (float)(this.zooming ? 1 : -1)));
        this.popupTransform.localScale = Vector3.one * value;
        if (this.bgLocked)
        {
            this.bggroup.alpha = value;
        }
    }

    public void pressedPlay()
    {
        // bgLocked makes onDisappearingStarted skip the background's Out animation. The background
        // group fades along with the popup in onAppearingUpdated instead.
        this.bgLocked = true;
        this.animationTime = 1f;
        this.disappear(0f);
        Globals.Instance.scenesSwitcher.legendScene.preloadAndGotoGamePlay();
    }

    public override void onDisappearingCompleted()
    {
        base.onDisappearingCompleted();
        // Stops the leaderboard's query coroutine before the popup object is destroyed.
        this.friendsPanel.StopAllCoroutines();
        this.bgButton.interactable = true;
        UnityEngine.Object.Destroy(base.gameObject);
    }

    public override void onDisappearingStarted()
    {
        base.onDisappearingStarted();
        if (base.closeDelegate != null)
        {
            base.closeDelegate();
        }
        if (!this.bgLocked)
        {
            this.bgAnimator.Play("Out");
        }
    }

    public static string getTitleTextForConfig(GameLevelConfig config)
    {
        if (config.levelNumber < 1)
        {
            return Localization.Localize("Tutorial");
        }
        return Localization.Localize("Level") + " " + config.levelNumber;
    }

    /// <summary>
    /// Checks run in order, and each match replaces the earlier text. A modificator's text
    /// therefore overrides the module's, and Endless overrides everything. The Endless text is
    /// formatted with the first okgoodperfect value and the module's maxTime. The fire modificator
    /// uses the Ice key.
    /// </summary>
    public static string getDescriptionTextForConfig(GameLevelConfig config)
    {
        string text = string.Empty;
        if (config.module is GameplayModuleClassic || config.module is GameplayModuleRemovable)
        {
            text = Localization.Localize("Classic");
        }
        if (config.module is GameplayModuleMemory)
        {
            text = Localization.Localize("Memory");
        }
        if (config.modificator is ModificatorCrazyNumbers)
        {
            text = Localization.Localize("Crazy");
        }
        if (config.modificator is ModificatorSwap)
        {
            text = Localization.Localize("Swap");
        }
        if (config.modificator is ModificatorFire)
        {
            text = Localization.Localize("Ice");
        }
        if (config.module is GameplayModuleEndless)
        {
            text = Localization.Localize("Endless");
            text = string.Format(text, config.okgoodperfect[0], config.module.maxTime);
        }
        return text;
    }
}
