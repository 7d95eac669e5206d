/*
 * Shows the player's lives: a countdown to the next life or a full-lives message, with buttons to
 * buy a refill, buy unlimited lives, restore purchases and invite friends for lives. StartPopup
 * lays the popup out for the current heart count and logs which purchases are offered. It keeps
 * the purchase buttons disabled until the store reports a price. Buying and restoring hide the
 * popup with bgLocked set so the store callbacks stay connected. Afterwards bought, error or the
 * restore timeout reopens or closes it, and disappear disconnects the callbacks only once the
 * popup is unlocked.
 */
using System;
using System.Collections.Generic;
using static Billing;
using UnityEngine;
using UnityEngine.UI;

public class LivesPopup : Popup
{
    public RectTransform heartTransform;

    [SerializeField]
    private Button refillButton;

    [SerializeField]
    private Button unlimitedButton;

    [SerializeField]
    private Button restoreButton;

    [SerializeField]
    private Button inviteButton;

    [SerializeField]
    private RectTransform buttons;

    public Text title;

    public Text description;

    public Text timeText;

    public float time;

    private bool finished;

    private bool full;

    private int maxHearts = 5;

    private string refillString = "evrerel.next2.refill";

    private string endlessString = "evrerel.next2.endlesslives";

    /// <summary>
    /// Converts inviteDelay from minutes to ticks. A tick is 100 ns, so 600,000,000 ticks make one
    /// minute. Example: an inviteDelay of 30 gives 18,000,000,000 ticks.
    /// </summary>
    public long inviteTimeoutInTicks
    {
        get
        {
            return 600000000L * (long)Globals.Instance.gameController.settingsProfile.inviteDelay;
        }
    }

    protected override void StartPopup()
    {
        base.StartPopup();
        this.maxHearts = Globals.Instance.gameController.settingsProfile.maximumLives;
        int heartsNum = Globals.Instance.gameController.userProfile.data.heartsNum;
        bool unlimitedLives = Globals.Instance.gameController.userProfile.data.unlimitedLives;
        StoreManager storeManager = Globals.Instance.storeManager;
        storeManager.OnProductGotPrice = delegate (string productID)
        {
            priceLoaded(productID);
        };
        storeManager.Launch();
        // These positions are assigned absolutely before the adjustments below add to them.
        // StartPopup can therefore run again, as OnRestoreCancelled does, without the offsets
        // piling up.
        buttons.offsetMax = new Vector2(0f, 380f);
        checkInvitePossibility();
        heartTransform.anchoredPosition = new Vector2(0f, 50f);
        description.rectTransform.anchoredPosition = new Vector2(0f, -20f);
        // Full means there is no countdown, because the heart count has reached maximumLives or
        // lives are unlimited. The description's placeholder then receives either the heart count
        // or the lowercased word for unlimited.
        if (heartsNum >= maxHearts || unlimitedLives)
        {
            full = true;
            stop();
            description.text = Localization.Localize("FullLives");
            if (Globals.Instance.gameController.userProfile.data.unlimitedLives)
            {
                description.text = string.Format(description.text, Localization.Localize("Unlimited").ToLower());
            }
            else
            {
                description.text = string.Format(description.text, heartsNum);
            }
            heartTransform.anchoredPosition += Vector2.down * 30f;
            description.rectTransform.anchoredPosition += Vector2.down * 50f;
            timeText.gameObject.SetActive(false);
            refillButton.gameObject.SetActive(false);
            // With unlimited lives, neither purchase nor restore is offered, so the invite button
            // moves up and the button area grows by 200 instead of 80.
            if (unlimitedLives)
            {
                unlimitedButton.gameObject.SetActive(false);
                inviteButton.GetComponent<RectTransform>().offsetMax = new Vector2(0f, -107f);
                restoreButton.gameObject.SetActive(false);
                buttons.offsetMax += new Vector2(0f, 200f);
            }
            else
            {
                buttons.offsetMax += new Vector2(0f, 80f);
            }
        }
        else
        {
            full = false;
            description.text = Localization.Localize("NextLifeIn");
        }
        // Offers are logged only for products actually shown. The unlimited pack is logged unless
        // it is already owned, and the refill only when lives are not full.
        if (!unlimitedLives)
        {
            string logString = "InAppOffered";
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("productID", this.endlessString);
            Analytica.logEvent(logString, dictionary);
            if (!full)
            {
                string logString2 = "InAppOffered";
                dictionary = new Dictionary<string, string>();
                dictionary.Add("productID", this.refillString);
                Analytica.logEvent(logString2, dictionary);
            }
        }
        if (refillButton.isActiveAndEnabled)
        {
            refillButton.transform.Find("Text").GetComponent<Text>().text = Localization.Localize("Refill");
        }
        if (unlimitedButton.isActiveAndEnabled)
        {
            unlimitedButton.transform.Find("Text").GetComponent<Text>().text = Localization.Localize("UnlimitedLives");
        }
        if (inviteButton.isActiveAndEnabled)
        {
            inviteButton.transform.Find("Text").GetComponent<Text>().text = Localization.Localize("InviteForLives");
            inviteButton.transform.FindChild("Price").GetComponent<Text>().text = Localization.Localize("Free");
        }
        // Both purchase buttons stay disabled until priceLoaded reports a price.
        unlimitedButton.enabled = (refillButton.enabled = false);
    }

    private void priceLoaded(string productID)
    {
        // The first price received for either product enables both buttons.
        unlimitedButton.enabled = (refillButton.enabled = true);
        Debug.Log("OnProductGotPrice " + productID);
        string text = Globals.Instance.storeManager.priceForProduct(productID);
        Debug.Log("Price = " + text);
        // Replaces the ruble sign in the store price with a written abbreviation.
        text = text.Replace("₽", "Руб.");
        if (productID == refillString)
        {
            refillButton.transform.FindChild("Price").GetComponent<Text>().text = text;
        }
        if (productID == endlessString)
        {
            unlimitedButton.transform.FindChild("Price").GetComponent<Text>().text = text;
        }
    }

    private void checkInvitePossibility()
    {
        if (!Globals.Instance.gameController.settingsProfile.inviteFriendsAllowed)
        {
            inviteButton.gameObject.SetActive(false);
            return;
        }

        // Invites are offered only when the player is logged in to Facebook and more than the
        // invite timeout has passed since lastInviteTime, with both values measured in DateTime
        // ticks.
        inviteButton.gameObject.SetActive(Facebook.Unity.FB.IsLoggedIn && DateTime.Now.Ticks - Globals.Instance.gameController.userProfile.data.lastInviteTime > inviteTimeoutInTicks);
    }

    private void Update()
    {
        if (this.full)
        {
            return;
        }
        // Counts time down by the frame time and shows it as minutes:seconds, each padded to two
        // digits. Example: 125.7 seconds shows as 02:05.
        if (this.time > Time.deltaTime)
        {
            int totalSeconds = (int)this.time;
            int minutes = totalSeconds / 60;
            int seconds = totalSeconds - minutes * 60;
            this.timeText.text = ((minutes < 10) ? ("0" + minutes) : minutes.ToString()) + ":" + ((seconds < 10) ? ("0" + seconds) : seconds.ToString());
            this.time -= Time.deltaTime;
        }
        else if (!this.finished)
        {
            // When the countdown runs out, the heart pulses once and the popup closes after a
            // one-second delay. finished stops this from repeating.
            this.finished = true;
            iTween.PunchScale(this.heartTransform.gameObject, Vector3.one / 3f, 1f);
            this.time = 0f;
            this.disappear(1f);
        }

    }

    /// <summary>
    /// The user's numbers on the legend scene are refreshed both when disappearing starts and when
    /// it completes.
    /// </summary>
    public override void onDisappearingStarted()
    {
        base.onDisappearingStarted();
        Globals.Instance.scenesSwitcher.legendScene.updateUserNumbers();
    }

    public void invite()
    {
        // Checks eligibility before inviting and again afterwards, so the button shows the state
        // left by the invite.
        this.checkInvitePossibility();
        if (this.inviteButton.enabled)
        {
            Globals.Instance.fbController.inviteFriends();
            this.checkInvitePossibility();
        }
    }

    public void buyRefill()
    {
        this.buy(this.refillString);
    }

    public void buyUnlimitedLives()
    {
        this.buy(this.endlessString);
    }

    public void restore()
    {
        StoreManager storeManager = Globals.Instance.storeManager;
        storeManager.OnProductBought = delegate (string productID)
        {
            this.bought(productID);
        };
        storeManager.OnProductError = delegate(string productID, PurchaseResult result)
        {
            error(productID, result);
        };
        storeManager.OnProductRestored = delegate (string[] products)
        {
            this.OnRestoredItems(products);
        };
        Billing.Instance.restoreItems();
        // Hides the popup but keeps it locked with background closing off, so the store callbacks
        // survive. If no restore result arrives within 10 seconds, OnRestoreCancelled reopens it.
        this.bgClosing = false;
        this.bgLocked = true;
        this.disappear(0.05f);
        base.Invoke("OnRestoreCancelled", 10f);
    }

    private void OnRestoredItems(string[] itemIDs)
    {
        // A restore result cancels the timeout. Only the unlimited lives product is granted from a
        // restore, and an empty list reopens the popup as a cancelled restore.
        base.CancelInvoke("OnRestoreCancelled");
        Debug.Log("RESTORE from Lives Popup");
        foreach (string text in itemIDs)
        {
            if (text == this.endlessString)
            {
                this.bought(this.endlessString);
            }
        }
        if (itemIDs.Length == 0)
        {
            this.OnRestoreCancelled();
        }
    }

    private void OnRestoreCancelled()
    {
        // Runs StartPopup again to rebuild the layout and reconnect the price callback before the
        // popup is shown again.
        this.StartPopup();
        base.enabled = true;
        this.appear(0f, 1f);
        this.bgClosing = true;
        this.bgLocked = false;
    }

    public void buy(string inAppString)
    {
        StoreManager storeManager = Globals.Instance.storeManager;
        storeManager.OnProductBought = delegate (string productID)
        {
            this.bought(productID);
        };
        storeManager.OnProductError = delegate(string productID, PurchaseResult result)
        {
            error(productID, result);
        };
        storeManager.BuyProduct(inAppString);
        // Enters the same hidden, locked state as restore, so disappear keeps the bought and error
        // callbacks connected.
        this.bgClosing = false;
        this.bgLocked = true;
        this.disappear(0.05f);
    }

    public void bought(string productID)
    {
        Debug.Log("OnProductBought " + productID);
        if (productID == this.refillString)
        {
            // A refill sets the heart count to 5 directly, while unlimited lives set a flag
            // instead. Both are pushed to the server user and saved locally.
            Globals.Instance.gameController.userProfile.data.heartsNum = 5;
        }
        if (productID == this.endlessString)
        {
            Globals.Instance.gameController.userProfile.data.unlimitedLives = true;
        }
        Globals.Instance.parseController.UpdateParseUser();
        Globals.Instance.gameController.userProfile.Save();
        // Re-enables Update and shows the popup again, unlocked so it can be closed normally.
        base.enabled = true;
        this.appear(0f, 1f);
        this.bgClosing = true;
        this.bgLocked = false;
        string logString = "InAppBought";
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add("productID", productID);
        Analytica.logEvent(logString, dictionary);
    }

    public void error(string productID, PurchaseResult result)
    {
        Popup popup = Globals.Instance.cameras.addSharedPopup("WrongPopup");
        // Dismissing the error popup unlocks and closes this one.
        popup.closeDelegate = delegate ()
        {
            this.bgLocked = false;
            base.close();
        };
        string logString = "InAppCanceled";
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add("productID", productID);
        Analytica.logEvent(logString, dictionary);
    }

    private void stop()
    {
        this.heartTransform.GetComponent<Animator>().enabled = false;
    }

    public override void disappear(float delay = 0f)
    {
        base.disappear(delay);
        // Store callbacks are cleared only when unlocked, so the hide during a purchase or restore
        // keeps them.
        if (!this.bgLocked)
        {
            StoreManager storeManager = Globals.Instance.storeManager;
            storeManager.OnProductGotPrice = null;
            storeManager.OnProductBought = null;
            storeManager.OnProductError = null;
            storeManager.OnProductRestored = null;
        }
    }

    public override void onDisappearingCompleted()
    {
        base.onDisappearingCompleted();
        Globals.Instance.scenesSwitcher.legendScene.updateUserNumbers();
        this.setTouchable(true);
    }
}
