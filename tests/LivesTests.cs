using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Hearts over time, the time boost, the lives and boost popups and the store.
/// </summary>
public class LivesTests : GameTest
{
	internal const string Canvas = "ScenesSwitcher/SharedUICanvas/";
	internal const string SettingsPath = "ScenesSwitcher/LEGEND/UICanvas/Settings/";

	static UserProfile profile => Globals.Instance.gameController.userProfile;
	static SettingsProfile settings => Globals.Instance.gameController.settingsProfile;

	static List<string> events => Analytics.Flurry.Instance.events.Select(e => e.name).ToList();

	/// <summary>
	/// A popup of that type is open and fully zoomed in.
	/// </summary>
	internal static bool shown<T>() where T : Popup
	{
		T found = UnityEngine.Object.FindObjectOfType<T>();
		return found != null && found.popupTransform.localScale.x > 0.99f;
	}

	[Fact]
	public void HeartsAreSpentComeBackWithTimeAndWithoutThemALevelOpensTheLivesPopup()
	{
		OpenMap(seconds: 5);
		Assert.Equal(settings.maximumLives, profile.data.heartsNum);
		Assert.Equal("5", text(SettingsPath + "LivesSet/Count"));

		// A lost level takes one and plans the push for when all are back; unlimited lives take none.
		profile.heartsNumDecrease();
		Host.Run(1);
		Assert.Equal(4, profile.data.heartsNum);
		PushNotifications.Notification push = PushNotifications.Instance.scheduled.Last();
		Assert.Equal(Localization.Localize("Push"), push.message);
		Assert.InRange((push.fireDate - DateTime.Now).TotalMinutes, settings.oneLiveDelay - 1, settings.oneLiveDelay);
		profile.data.unlimitedLives = true;
		profile.heartsNumDecrease();
		Assert.Equal(4, profile.data.heartsNum);
		profile.data.unlimitedLives = false;

		// With the clock moved on by two and a half delays, two come back, and it is saved.
		profile.data.heartsNum = 1;
		profile.data.lastHeartTime = DateTime.Now.Ticks - profile.heartTimeoutInTicks * 5 / 2;
		profile.checkHearts();
		Assert.Equal(3, profile.data.heartsNum);
		// The half delay already passed counts toward the next one.
		Assert.InRange(profile.secondsUntilNextHeart(), settings.oneLiveDelay * 30 - 2, settings.oneLiveDelay * 30);
		Restart();
		StartGame();
		Assert.Equal(3, profile.data.heartsNum);
		profile.data.lastHeartTime = DateTime.Now.Ticks - profile.heartTimeoutInTicks * 10;
		profile.checkHearts();
		Assert.Equal(settings.maximumLives, profile.data.heartsNum);

		// None left, the next one due in 3 s: tapping a level opens the lives popup, which counts down
		// and closes itself when the heart is back.
		Click("ScenesSwitcher/LOGO/Canvas/Play");
		Host.Run(5);
		profile.data.heartsNum = 0;
		profile.data.lastHeartTime = DateTime.Now.Ticks - profile.heartTimeoutInTicks + 3 * TimeSpan.TicksPerSecond;
		Tap("ScenesSwitcher/LEGEND/LegendPivot/MapPoints/MapPoint0");
		Host.Run(1);
		Assert.True(shown<LivesPopup>());
		Assert.Null(Find(Canvas + "LegendPopup"));
		Assert.Equal(Localization.Localize("NextLifeIn"), text(Canvas + "LivesPopup/LivesPanel/Description"));
		Assert.Matches("00:0[12]", text(Canvas + "LivesPopup/LivesPanel/Time"));
		// The device's clock goes on with the game's.
		profile.data.lastHeartTime -= 4 * TimeSpan.TicksPerSecond;
		Host.Run(4);
		Assert.Null(Find(Canvas + "LivesPopup"));
		Assert.Equal(1, profile.data.heartsNum);
		Assert.Equal("1", text(SettingsPath + "LivesSet/Count"));
	}

	/// <summary>
	/// Runs the game until the condition holds, two and a half minutes at most.
	/// </summary>
	internal static void RunUntil(Func<bool> until)
	{
		for (int i = 0; i < 300 && !until(); i++)
			Host.Run(0.5f);
	}

	[Fact]
	public void TheClockRunningOutOffersABoostThatGivesTimeAndClosingItLosesTheLevel()
	{
		OpenMap(seconds: 5);
		ChooseLevel(1);
		RunUntil(() => shown<LostPopupScript>());
		Assert.True(shown<LostPopupScript>());
		Assert.True(module.ended);
		// A tap after the end is ignored.
		Tap(chunk(1));
		Assert.Equal(1, module.nextNumber);
		Assert.Equal("5", text("LostPanel/Yes/Amount"));

		Click("LostPanel/Yes");
		Assert.Equal(4, profile.data.timeBoostsNum);
		Assert.Equal(settings.timeBoostAddsSeconds, module.timeLeft);
		Host.Run(1.5f);
		Assert.False(module.ended);
		Assert.InRange(module.timeLeft, 0.1f, settings.timeBoostAddsSeconds - 0.4f);
		Assert.Null(UnityEngine.Object.FindObjectOfType<LostPopupScript>());

		// Out of time again: closing the offer loses the level, which costs a heart.
		RunUntil(() => shown<LostPopupScript>());
		Click("LostPanel/No");
		Host.Run(5);
		Assert.Null(UnityEngine.Object.FindObjectOfType<LostPopupScript>());
		Assert.False(module.won);
		Assert.Contains("LevelLost", events);
		Assert.Equal(4, profile.data.timeBoostsNum);
		Assert.Equal(settings.maximumLives - 1, profile.data.heartsNum);
	}

	[Fact]
	public void HeartIncreaseAndDecreaseStopAtTheirLimits()
	{
		StartGame();
		profile.data.heartsNum = settings.maximumLives;
		profile.heartsNumIncrease();
		Assert.Equal(settings.maximumLives, profile.data.heartsNum);
		// Leaving the maximum starts the clock of the next heart.
		profile.data.lastHeartTime = 0;
		profile.heartsNumDecrease();
		Assert.Equal(settings.maximumLives - 1, profile.data.heartsNum);
		Assert.InRange(DateTime.Now.Ticks - profile.data.lastHeartTime, 0, TimeSpan.TicksPerSecond);
		profile.heartsNumIncrease();
		Assert.Equal(settings.maximumLives, profile.data.heartsNum);

		profile.data.heartsNum = 1;
		profile.heartsNumDecrease();
		profile.heartsNumDecrease();
		Assert.Equal(0, profile.data.heartsNum);
		Assert.Equal(2, events.Count(e => e == "ZeroLives"));
	}

	[Fact]
	public void BuyingUnpaidComesBackCancelledAndGrantsNothing()
	{
		OpenMap(seconds: 5);
		// The boost pack: its price from the store, a cancelled purchase, the wrong popup, the offer again.
		profile.data.timeBoostsNum = 0;
		Click(SettingsPath + "BoostsSet");
		Host.Run(1);
		Assert.True(shown<GetBoostPopup>());
		Assert.Equal(BillingPriceList.prices["evrerel.next2.timepack"], text("BoostPanel/Yes/Price"));
		Click("BoostPanel/Yes");
		Host.Run(1);
		Assert.False(shown<GetBoostPopup>());
		Assert.Equal(Localization.Localize("Wrong"), text(Canvas + "WrongPopup/WrongPanel/Title"));
		Click(Canvas + "WrongPopup/Background");
		Host.Run(1);
		Assert.Null(Find(Canvas + "WrongPopup"));
		Assert.True(shown<GetBoostPopup>());
		Assert.True(Find("BoostPanel/Yes").GetComponent<Button>().enabled);
		Assert.Equal(0, profile.data.timeBoostsNum);
		Click("BoostPanel/No");
		Host.Run(1);
		Assert.Null(UnityEngine.Object.FindObjectOfType<GetBoostPopup>());

		// Refill and unlimited lives: cancelled too; closing the wrong popup closes the lives popup.
		profile.data.heartsNum = 0;
		profile.data.lastHeartTime = DateTime.Now.Ticks;
		foreach (string button in new[] { "Refill", "Unlimited" })
		{
			Click(SettingsPath + "LivesSet");
			Host.Run(1);
			Assert.Equal("$", text(Canvas + "LivesPopup/LivesPanel/Buttons/" + button + "/Price").Substring(0, 1));
			Click(Canvas + "LivesPopup/LivesPanel/Buttons/" + button);
			Host.Run(1);
			Assert.True(shown<WrongPopup>());
			Click(Canvas + "WrongPopup/WrongPanel/Close");
			Host.Run(1);
			Assert.Null(Find(Canvas + "LivesPopup"));
		}
		Assert.Equal(0, profile.data.heartsNum);
		Assert.False(profile.data.unlimitedLives);
		Assert.Equal(3, events.Count(e => e == "InAppCanceled"));

		// Restore from the lives popup finds nothing: the popup and its buttons come back.
		Click(SettingsPath + "LivesSet");
		Host.Run(1);
		Click(Canvas + "LivesPopup/LivesPanel/Buttons/Restore");
		Host.Run(1);
		Assert.Contains("RESTORE from Lives Popup", log);
		Assert.True(shown<LivesPopup>());
		Assert.False(Find(Canvas + "LivesPopup").GetComponent<LivesPopup>().bgLocked);
		Assert.True(Find(Canvas + "LivesPopup/LivesPanel/Buttons/Refill").activeInHierarchy);
		// Signed out, there is no one to invite.
		Assert.Null(Find(Canvas + "LivesPopup/LivesPanel/Buttons/Invite"));
		Click(Canvas + "LivesPopup/Background");
		Host.Run(1);

		// Restore from the settings: the button is held while the store answers, then given back.
		Click(SettingsPath + "SettingsButton");
		Host.Run(1);
		Button restore = Find(SettingsPath + "Panel/Restore").GetComponent<Button>();
		restore.Press();
		Assert.False(restore.interactable);
		Host.Run(0.5f);
		Assert.True(restore.interactable);
		Assert.Contains("InAppRestored", events);
		Assert.False(profile.data.unlimitedLives);
		Assert.Equal(0, profile.data.heartsNum);
	}

	[Fact]
	public void BuyingPaidGrantsAndSaves()
	{
		OpenMap(seconds: 5);
		AndroidBillingPlugin.answerPurchased = true;
		profile.data.timeBoostsNum = 0;
		Click(SettingsPath + "BoostsSet");
		Host.Run(1);
		Click("BoostPanel/Yes");
		Host.Run(1);
		Assert.Equal(settings.timeBoostsInPack, profile.data.timeBoostsNum);
		Assert.Null(UnityEngine.Object.FindObjectOfType<GetBoostPopup>());

		profile.data.heartsNum = 0;
		profile.data.lastHeartTime = DateTime.Now.Ticks;
		Click(SettingsPath + "LivesSet");
		Host.Run(1);
		Click(Canvas + "LivesPopup/LivesPanel/Buttons/Refill");
		Host.Run(1);
		Assert.Equal(5, profile.data.heartsNum);
		Assert.True(shown<LivesPopup>());
		Click(Canvas + "LivesPopup/LivesPanel/Buttons/Unlimited");
		Host.Run(1);
		Assert.True(profile.data.unlimitedLives);
		Assert.Equal(3, events.Count(e => e == "InAppBought"));

		Restart();
		StartGame();
		Assert.Equal(settings.timeBoostsInPack, profile.data.timeBoostsNum);
		Assert.Equal(5, profile.data.heartsNum);
		Assert.True(profile.data.unlimitedLives);
	}

	[Fact]
	public void BillingMessagesAreLengthPrefixedFieldsAndPricesAreFoundByIdOrLowerCasedId()
	{
		StartGame();
		StoreManager store = Globals.Instance.storeManager;
		BillingHandler handler = Find("BillingGameObject").GetComponent<BillingHandler>();
		var prices = new List<string>();
		store.OnProductGotPrice = id => prices.Add(id + "=" + store.priceForProduct(id));
		handler.DetailsCallback("1 some.item 2 1,99 €");
		Assert.Equal(new[] { "some.item=1,99 €" }, prices);
		Assert.Equal("1,99 €", store.priceForProduct("Some.Item"));
		Assert.Null(store.priceForProduct("some.item.other"));
		store.OnPriceResponce("Mixed.Id", "$2");
		Assert.Equal("$2", store.priceForProduct("Mixed.Id"));
		Assert.Null(store.priceForProduct("MIXED.ID"));

		string[] restored = null;
		store.OnProductRestored = ids => restored = ids;
		handler.RestoreCallback("");
		Assert.Empty(restored);
		handler.RestoreCallback("1 a 1 b");
		Assert.Equal(new[] { "a", "b" }, restored);

		var results = new List<string>();
		store.OnProductBought = id => results.Add("bought " + id);
		store.OnProductError = (id, result) => results.Add(result + " " + id);
		handler.PurchaseCallback("1 x 1 7");
		handler.PurchaseCallback("1 y 1 1");
		Assert.Equal(new[] { "bought x", "UserCancelled y" }, results);
	}
}
