/*
 * Time's-up popup offering the player's time boosts and showing how many they own. It plays a
 * transition in the level's background color when it starts and the matching outgoing transition
 * whenever it disappears.
 */
using UnityEngine;
using UnityEngine.UI;

public class LostPopupScript : Popup
{
    public YesDelegate yesDelegate;

    public Text title;

    public Text description;

    public Text amount;

    protected override void StartPopup()
    {
        base.StartPopup();
        this.bgButton.gameObject.SetActive(false);
        int timeBoosts = Globals.Instance.gameController.userProfile.data.timeBoostsNum;
        this.title.text = Localization.Localize("TimesUp");
        this.description.text = Localization.Localize("BoostOffer") + "\n";
        // YouHaveX takes the boost count as its only placeholder.
        this.description.text += string.Format(Localization.Localize("YouHaveX"), new object[]
        {
            timeBoosts
        });
        this.amount.text = timeBoosts.ToString();
        Globals.Instance.scenesSwitcher.transitions.transitionIN(2, Globals.Instance.scenesSwitcher.gameplayScene.levelConfig.bgColor);
        NNAudio.playAudioOn("Audio/SFX/Events/TimeExtenderPopup", base.gameObject, Vector3.zero, 0f, 1f, 1f, 0f);
    }

    public override void disappear(float delay = 0f)
    {
        base.disappear(delay);
        Globals.Instance.scenesSwitcher.transitions.transitionOUT(2, 2f);
    }

    public void yesPressed()
    {
        // Disables the component and closes the popup before calling yesDelegate, so the delegate
        // runs while the popup is already leaving.
        this.enabled = false;
        this.bgLocked = false;
        this.disappear(0f);
        if (this.yesDelegate != null)
        {
            this.yesDelegate();
        }
    }
}
