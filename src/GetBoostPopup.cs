/*
 * Offers a pack of time boosts for purchase. StartPopup connects the store's price, bought and
 * error callbacks to this popup, starts the store and fills the description. yesPressed hides the
 * popup while keeping bgLocked set, so disappear leaves the store callbacks connected until the
 * purchase ends. bought then credits the boosts, saves, calls yesDelegate and closes for good.
 * error instead shows a shared error popup and reopens this one when that popup closes.
 */
using System.Collections.Generic;
using static Billing;
using UnityEngine;
using UnityEngine.UI;

public class GetBoostPopup : Popup
{
    public Button yesButton;

    public YesDelegate yesDelegate;

    public ErrorDelegate errorDelegate;

    public Text priceText;

    [SerializeField]
    private Text noText;

    [SerializeField]
    private Text title;

    [SerializeField]
    private Text description;

    /// <summary>
    /// When false, StartPopup hides this popup's own background button.
    /// </summary>
    public bool ownbg;

    private string boostPackInAppString = "evrerel.next2.timepack";

    protected override void StartPopup()
    {
        base.StartPopup();
        if (!this.ownbg)
        {
            this.bgButton.gameObject.SetActive(false);
        }
        StoreManager storeManager = Globals.Instance.storeManager;
        storeManager.OnProductGotPrice = delegate (string productID)
        {
            this.priceLoaded(productID);
        };
        storeManager.OnProductBought = delegate (string productID)
        {
            this.buy(productID);
        };
        storeManager.OnProductError = delegate(string productID, PurchaseResult result)
        {
            error(productID, result);
        };
        storeManager.Launch();
        NNAudio.playAudioOn("Audio/SFX/Events/TimeExtenderPopup", this.gameObject, Vector3.zero, 0f, 1f, 1f, 0f);
        string logString = "InAppOffered";
        
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add("productID", this.boostPackInAppString);
        Analytica.logEvent(logString, dictionary);
        this.title.text = Localization.Localize("GetBoost");
        this.description.text = Localization.Localize("BoostDescription");
        SettingsProfile settings = Globals.Instance.gameController.settingsProfile;
        // The localized description takes two placeholders: first the seconds one boost adds, then
        // the number of boosts in a pack.
        this.description.text = string.Format(this.description.text, settings.timeBoostAddsSeconds, settings.timeBoostsInPack);
    }

    private void priceLoaded(string productID)
    {
        Debug.Log("OnProductGotPrice " + productID);
        // The store reports prices for any product, and only the boost pack's price is shown.
        if (productID == this.boostPackInAppString)
        {
            string text = Globals.Instance.storeManager.priceForProduct(productID);
            if (this.priceText != null)
            {
                this.priceText.text = text;
            }
        }
    }

    public void yesPressed()
    {
        // Locking first makes disappear skip its cleanup and makes close do nothing while the
        // purchase is in progress.
        this.bgLocked = true;
        this.disappear(0f);
        this.setTouchable(true);
        this.yesButton.enabled = false;
        StoreManager storeManager = Globals.Instance.storeManager;
        storeManager.BuyProduct(this.boostPackInAppString);
    }

    public void error(string productID, PurchaseResult result)
    {
        Popup popup = Globals.Instance.cameras.addSharedPopup("WrongPopup");
        // When the error popup is dismissed, the buy button is re-enabled, the lock is lifted and
        // this popup appears again.
        popup.closeDelegate = delegate ()
        {
            Debug.Log("<color=yellow>wrong popup closed</color>");
            this.yesButton.enabled = true;
            this.bgLocked = false;
            this.setTouchable(true);
            this.appear(0f, 1f);
        };
        string logString = "InAppCanceled";
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add("productID", productID);
        Analytica.logEvent(logString, dictionary);
    }

    public void buy(string productID)
    {
        Debug.Log("OnProductBought " + productID);
        if (productID == this.boostPackInAppString)
        {
            this.bought();
        }
    }

    public override void close()
    {
        // While locked, close returns at once, so tapping the background cannot dismiss the popup
        // during a purchase.
        if (this.bgLocked)
        {
            return;
        }
        this.bgLocked = false;
        base.close();
    }

    private void bought()
    {
        this.closeDelegate = null;
        string logString = "InAppBought";
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add("productID", this.boostPackInAppString);
        Analytica.logEvent(logString, dictionary);
        // Adds the pack size from settings to the stored boost count and saves the profile right
        // away.
        Globals.Instance.gameController.userProfile.data.timeBoostsNum += Globals.Instance.gameController.settingsProfile.timeBoostsInPack;
        Globals.Instance.gameController.userProfile.Save();
        if (this.yesDelegate != null)
        {
            this.yesDelegate();
        }
        // Unlocking before disappear lets it play the outgoing transition and disconnect the store
        // callbacks.
        this.bgLocked = false;
        this.disappear(0f);
    }

    public override void disappear(float delay = 0f)
    {
        base.disappear(delay);
        // Only an unlocked close plays the outgoing transition and disconnects all three store
        // callbacks, after which later store events no longer reach this popup.
        if (!this.bgLocked)
        {
            Globals.Instance.scenesSwitcher.transitions.transitionOUT(1, 2f);
            StoreManager storeManager = Globals.Instance.storeManager;
            storeManager.OnProductGotPrice = null;
            storeManager.OnProductBought = null;
            storeManager.OnProductError = null;
        }
    }
}
