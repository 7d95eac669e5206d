/*
 * Drives the running game through the map's settings panel, the about screen, the rate-us popup,
 * sound and music, and analytics, checking what is shown, what the profile saves and what gets
 * logged. The static shortcuts read Globals afresh on every access, so they still point at live
 * objects after Restart rebuilds the game. WaitFor steps frames against a real clock because the
 * about list depends on a download. OpenMapAfterGames writes and saves the profile before
 * restarting, so the new start sees those counts. tapStar turns a star number into a screen point.
 * Several checks only hold after a Restart followed by a fresh OpenMap.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The map's settings panel, the about screen, the rate-us popup, sound and music, analytics.
/// </summary>
public class SettingsTests : GameTest
{
	/// <summary>
	/// Reuses the panel path from LivesTests, so both test classes address the same object.
	/// </summary>
	const string SettingsPath = LivesTests.SettingsPath;

	/// <summary>
	/// These are expression-bodied, so each use returns the controller, profile or audio of the
	/// current start, not the ones from before a Restart.
	/// </summary>
	static UserProfile profile => Globals.Instance.gameController.userProfile;
	static GameController gameController => Globals.Instance.gameController;
	static Audio audio => Globals.Instance.audio;
	/// <summary>
	/// Builds a new list of event names in logged order on each access, so a count or Contains sees
	/// every event up to that moment.
	/// </summary>
	static List<string> events => Analytics.Flurry.Instance.events.Select(e => e.name).ToList();

	static TwoIconsToggle toggle(string name)
	{
		// Finds a switch by its child name under the panel; "Music" becomes SettingsPath +
		// "Panel/Music".
		return Find(SettingsPath + "Panel/" + name).GetComponent<TwoIconsToggle>();
	}

	/// <summary>
	/// Steps frames while waiting in real time for the network (the about download), 20 s at most.
	/// </summary>
	static void WaitFor(Func<bool> until)
	{
		Stopwatch watch = Stopwatch.StartNew();
		// The loop stops as soon as the condition holds or 20000 ms have passed. It does not fail
		// on timeout; the assertion that follows reports it.
		while (!until() && watch.ElapsedMilliseconds < 20000)
		{
			Host.Step();
			// Lets real time pass between frames so the download can progress.
			Thread.Sleep(5);
		}
	}

	[Fact]
	public void SettingsPanelSlidesAndItsSwitchesTurnMusicAndSoundsOffAndOnAcrossARestart()
	{
		OpenMap(seconds: 5);
		RectTransform panel = Find(SettingsPath).GetComponent<RectTransform>();
		// The panel starts at -900. It slides to 0 when opened and, further down, sits at -600
		// after being closed again.
		Assert.Equal(-900, panel.anchoredPosition.y, 1);
		Click(SettingsPath + "SettingsButton");
		Host.Run(1);
		Assert.Equal(0, panel.anchoredPosition.y, 1);
		// When the panel is open, its background fades to a third of full opacity.
		Assert.Equal(1 / 3f, Find(SettingsPath + "Bg").GetComponent<CanvasGroup>().alpha, 2);
		Assert.True(toggle("Music").isOn);
		Assert.True(toggle("Sounds").isOn);
		AudioSource legendMusic = audio.musicLegend.source;
		Assert.Equal(1, legendMusic.volume, 2);

		Click(SettingsPath + "Panel/Music");
		Click(SettingsPath + "Panel/Sounds");
		// 2.5 seconds lets the music fade down to zero before the volumes are read.
		Host.Run(2.5f);
		Assert.Equal(0, gameController.musicVolume);
		Assert.Equal(0, gameController.soundsVolume);
		Assert.Equal(0, legendMusic.volume, 2);
		// With sounds off, playAudioOn returns false; after they are switched back on at the end,
		// it returns true.
		Assert.False(NNAudio.playAudioOn("Audio/SFX/Events/ButtonClick", Find("ScenesSwitcher")));
		Click(SettingsPath + "SettingsButton");
		Host.Run(1);
		Assert.Equal(-600, panel.anchoredPosition.y, 1);

		// Starting a level saves them; after a restart the switches show them and the music stays off.
		ChooseLevel(1);
		Host.Run(3);
		// The restart throws away the running objects, so the switches and volumes checked next
		// can only come from what was saved.
		Restart();
		OpenMap(seconds: 5);
		Assert.False(toggle("Music").isOn);
		Assert.False(toggle("Sounds").isOn);
		Assert.Equal(0, audio.musicLegend.source.volume, 2);
		Click(SettingsPath + "SettingsButton");
		Click(SettingsPath + "Panel/Music");
		Click(SettingsPath + "Panel/Sounds");
		Host.Run(2.5f);
		Assert.Equal(1, audio.musicLegend.source.volume, 2);
		Assert.True(NNAudio.playAudioOn("Audio/SFX/Events/ButtonClick", Find("ScenesSwitcher")));
	}

	[Fact]
	public void AboutListsTheAppsScrollsOpensTheirStorePagesAndCloses()
	{
		OpenMap(seconds: 5);
		Click(SettingsPath + "SettingsButton");
		Click(SettingsPath + "Panel/About");
		Transform list = Find("AboutRect/AppsList").transform;
		// The rows arrive with the download. The fourth row is still fully transparent at first
		// and fades in over the next two seconds.
		WaitFor(() => list.childCount == 4);
		Assert.Equal(0, list.GetChild(3).GetComponent<CanvasGroup>().alpha);
		Host.Run(2);
		Assert.Equal(new[] { "Solar Walk", "Star Walk 2", "What The Quote", "More apps" },
			list.Cast<Transform>().Select(row => row.Find("Title").GetComponent<Text>().text));
		Assert.All(list.Cast<Transform>(), row => Assert.Equal(1, row.GetComponent<CanvasGroup>().alpha));
		// The map scene is deactivated while the about screen covers it.
		Assert.False(Globals.Instance.scenesSwitcher.legendScene.gameObject.activeSelf);

		// A drag upwards scrolls the list, which settles back within its bounds (scrollArea 1600).
		RectTransform rect = Find("AboutRect").GetComponent<RectTransform>();
		// The press at y 600 followed by sixteen 50-pixel moves up to 1400 counts as one drag,
		// with one frame stepped per move.
		Host.SetPointer(new Vector2(540, 600), true);
		Host.Step();
		for (int y = 650; y <= 1400; y += 50)
		{
			Host.SetPointer(new Vector2(540, y), true);
			Host.Step();
		}
		Assert.True(rect.offsetMax.y > 400);
		Host.SetPointer(new Vector2(540, 1400), false);
		Host.Run(3);
		// After release, the list settles at 380 (700 + 1600 - 1920). That is below the more than
		// 400 reached during the drag.
		Assert.Equal(700 + 1600 - 1920, rect.offsetMax.y, 0);

		Click("AppsList/App0");
		// App0 and App3 are the first and last rows. Their URLs are recorded in click order, and
		// the last one is also sent as the Url parameter of a "Menu - Open URL" event.
		Click("AppsList/App3");
		Assert.Equal(new[] { "market://details?id=com.vitotechnology.SolarWalk", "market://search?q=pub:Evrerel Technology" }, Application.openedURLs);
		Assert.Equal("market://search?q=pub:Evrerel Technology", Analytics.Flurry.Instance.events.Last(e => e.name == "Menu - Open URL").parameters["Url"]);

		Click("AboutButtons/Close");
		Host.Run(1);
		// Closing destroys the popup and reactivates the map scene.
		Assert.Null(UnityEngine.Object.FindObjectOfType<AboutPopup>());
		Assert.True(Globals.Instance.scenesSwitcher.legendScene.gameObject.activeSelf);

		// A copy saved by an earlier download is the one listed.
		File.WriteAllText(Path.Combine(dataDir, "about.json"), "{ \"scrollArea\": 1000, \"apps\": [ { \"name\": \"Saved\", \"description\": \"d\", \"picture\": \"p\", \"link\": \"com.saved\" } ] }");
		Click(SettingsPath + "Panel/About");
		list = Find("AboutRect/AppsList").transform;
		// The list holds one row once the saved copy has been read.
		WaitFor(() => list.childCount == 1);
		Assert.Equal("Saved", list.GetChild(0).Find("Title").GetComponent<Text>().text);
	}

	/// <summary>
	/// The saved profile gets these games completed and the game is started again up to the map.
	/// </summary>
	void OpenMapAfterGames(int games, int lastRateGame)
	{
		// Save must come before Restart; otherwise the new start would load the profile without
		// these counts.
		profile.data.gamesCompleted = games;
		profile.data.lastRateGame = lastRateGame;
		profile.Save();
		Restart();
		OpenMap(seconds: 5);
		// The extra two seconds give the rate popup time to appear before the tests look for it.
		Host.Run(2);
	}

	static void tapStar(int star)
	{
		// Projects the stars' position through the camera at depth 3 to get a screen point.
		Vector3 origin = Camera.allCameras.First(c => c.depth == 3).WorldToScreenPoint(Find("RatePanel/Stars").transform.position);
		// Stars are 72 pixels apart and the tap lands 36 pixels in, so star 2 is hit at origin.x +
		// 108 and star 5 at origin.x + 324.
		Vector2 point = new Vector2(origin.x + 72 * (star - 1) + 36, origin.y);
		// Press and release happen on separate frames so the UI sees a complete tap.
		Host.SetPointer(point, true);
		Host.Step();
		Host.SetPointer(point, false);
		Host.Step();
	}

	[Fact]
	public void RateUsComesAfterEnoughGamesAndOpensTheStoreOrTheSupportMail()
	{
		// These static lists outlive a game start, so they are emptied before counting.
		Sharing.openedUrls.Clear();
		Sharing.Instance.emails.Clear();
		StartGame();
		SettingsProfile settings = Globals.Instance.gameController.settingsProfile;
		// One game short of firstRateAt, no popup appears.
		OpenMapAfterGames(settings.firstRateAt - 1, 0);
		Assert.Null(UnityEngine.Object.FindObjectOfType<RateUsPopup>());

		// No stars: the button only closes, and the popup waits for the next interval.
		OpenMapAfterGames(settings.firstRateAt, 0);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<RateUsPopup>());
		Assert.Equal(Localization.Localize("Close"), Find("RatePanel/Rate/Text").GetComponent<Text>().text);
		Click("RatePanel/Rate");
		Host.Run(1);
		Assert.Null(UnityEngine.Object.FindObjectOfType<RateUsPopup>());
		Assert.False(profile.data.rated);
		// Once lastRateGame is firstRateAt, the popup waits for the full rateInterval; one game
		// less still shows nothing.
		OpenMapAfterGames(settings.firstRateAt + settings.rateInterval - 1, settings.firstRateAt);
		Assert.Null(UnityEngine.Object.FindObjectOfType<RateUsPopup>());

		// Two stars: the support mail.
		OpenMapAfterGames(settings.firstRateAt + settings.rateInterval, settings.firstRateAt);
		tapStar(2);
		Assert.Equal(Localization.Localize("HELP_FEEDBACK"), Find("RatePanel/Rate/Text").GetComponent<Text>().text);
		Click("RatePanel/Rate");
		// Two stars send the support mail body, open no URL, and mark the profile as rated.
		Assert.Equal(HtmlProvider.GetSupportMailBody(), Sharing.Instance.emails.Single().body);
		Assert.Empty(Sharing.openedUrls);
		Assert.True(profile.data.rated);

		// Rated and saved: it does not come again.
		Restart();
		OpenMap(seconds: 5);
		Host.Run(2);
		Assert.Null(UnityEngine.Object.FindObjectOfType<RateUsPopup>());

		// Five stars: the store page.
		profile.data.rated = false;
		OpenMapAfterGames(settings.firstRateAt, 0);
		tapStar(5);
		Assert.Equal(Localization.Localize("HELP_RATE"), Find("RatePanel/Rate/Text").GetComponent<Text>().text);
		Click("RatePanel/Rate");
		Assert.Equal(new[] { "market://details?id=" + RateUsPopup.selfId }, Sharing.openedUrls);
		// Still a single mail, the one from the two-star case: five stars open the store link and
		// send no mail.
		Assert.Single(Sharing.Instance.emails);
	}

	[Fact]
	public void SoundsPlayOnceThroughTheirOwnObjectAndMusicAndMixerFollowTheGame()
	{
		OpenMap(seconds: 5);
		string[] sounds = { "Bats", "BonusNext", "BonusPrev", "BonusTimeIn", "BonusTimeOut", "ButtonClick", "FieldAppear", "HeartBeat",
			"LegendIn", "LegendOut", "MemoryGameplayIn", "NewMedal", "NewRecord", "PauseIn", "PauseOut", "Rotate", "ScoreLost", "ScoreStar",
			"ScoreTimeCounter", "ScoreWin", "SettingsIn", "SettingsOut", "Swap", "TimeBoostUsed", "TimeExtenderPopup" };
		GameObject on = Find("ScenesSwitcher");
		// Each call adds its own NNAudio child under ScenesSwitcher.
		foreach (string sound in sounds)
			Assert.True(NNAudio.playAudioOn("Audio/SFX/Events/" + sound, on), sound);
		Assert.True(NNAudio.playAudioOn("Audio/SFX/legend-movement", on));
		Assert.True(NNAudio.playAudioOn("Audio/SFX/wrong", on));
		Assert.True(NNAudio.playAudioOn(GameplayModule.correctSoundForStageNumber(1), on));
		// 25 event sounds plus 3 others make 28 children, one for each call. All of them are gone
		// after one second.
		Assert.Equal(sounds.Length + 3, on.GetComponentsInChildren<NNAudio>().Length);
		Host.Run(1);
		Assert.Empty(on.GetComponentsInChildren<NNAudio>());

		// The settings button's sound plays on the map's own object, and is gone after its clip.
		Click(SettingsPath + "SettingsButton");
		// The settings sound plays on an object named after its clip, under the map.
		AudioSource settingsIn = Find("ScenesSwitcher/LEGEND/SettingsIn").GetComponent<AudioSource>();
		Assert.True(settingsIn.isPlaying);
		Host.Run(1);
		Assert.Null(Find("ScenesSwitcher/LEGEND/SettingsIn"));

		// Map music in the map, level music in the level; the mixer follows pause, low time and score.
		Assert.Equal(1, audio.musicLegend.source.volume, 2);
		Assert.Equal(0, audio.musicGameplay.source.volume, 2);
		// On the map the default mixer snapshot is current.
		Assert.Same(audio.defaultMixer, UnityEngine.Audio.AudioMixerSnapshot.current);
		ChooseLevel(1);
		Host.Run(3);
		Assert.Equal(0, audio.musicLegend.source.volume, 2);
		Assert.Equal(1, audio.musicGameplay.source.volume, 2);
		GameplayScene gameplay = Globals.Instance.scenesSwitcher.gameplayScene;
		// Calling gamePause twice pauses and then resumes, switching between the paused and
		// default snapshots.
		gameplay.gamePause();
		Assert.Same(audio.pausedMixer, UnityEngine.Audio.AudioMixerSnapshot.current);
		gameplay.gamePause();
		Assert.Same(audio.defaultMixer, UnityEngine.Audio.AudioMixerSnapshot.current);
		// The level's clock runs down until the low-time snapshot takes over, and later until the
		// lost popup appears.
		LivesTests.RunUntil(() => UnityEngine.Audio.AudioMixerSnapshot.current == audio.lowTimeMixer);
		Assert.Same(audio.lowTimeMixer, UnityEngine.Audio.AudioMixerSnapshot.current);
		LivesTests.RunUntil(() => UnityEngine.Object.FindObjectOfType<LostPopupScript>() != null);
		Click("LostPanel/No");
		LivesTests.RunUntil(() => log.Contains("Loaded Score"));
		// The move to the score snapshot is checked through the log, which records its name and a
		// one-second transition.
		Assert.Contains("AudioMixerSnapshot.TransitionTo " + audio.scoreMixer.name + " over 1 s", log);
	}

	[Fact]
	public void AfterASignInFromThePanelTheMapRestartsAndTheButtonOpensThePanelAtOnce()
	{
		OpenMap(seconds: 5);
		RectTransform panel = Find(SettingsPath).GetComponent<RectTransform>();
		Click(SettingsPath + "SettingsButton");
		Click(SettingsPath + "Panel/FBLogin");
		// Seven seconds cover the sign-in and the map's restart. After that the panel is back at
		// its closed -900 position.
		Host.Run(7);
		Assert.True(Facebook.Unity.FB.IsLoggedIn);
		Assert.Equal(-900, panel.anchoredPosition.y, 1);
		Click(SettingsPath + "SettingsButton");
		Host.Run(1);
		// A single click after the restart opens the panel fully within a second.
		Assert.Equal(0, panel.anchoredPosition.y, 1);
	}

	[Fact]
	public void EventsOfTheGameGoToAnalyticsWithThePlayersId()
	{
		OpenMap(seconds: 5);
		Click(SettingsPath + "SettingsButton");
		Click(SettingsPath + "Panel/FBLogin");
		Host.Run(2);
		// The signed-in user id is both the fbid parameter of UserLoggedIn and the analytics user
		// id, and stays the user id through a lost level.
		string id = Facebook.Unity.AccessToken.CurrentAccessToken.UserId;
		Assert.Equal(id, Analytics.Flurry.Instance.events.Last(e => e.name == "UserLoggedIn").parameters["fbid"]);
		Assert.Equal(id, Analytics.Flurry.Instance.userId);

		Click(SettingsPath + "SettingsButton");
		Host.Run(1);
		ChooseLevel(1);
		Host.Run(1);
		// The level number is sent as the string "1".
		Assert.Equal("1", Analytics.Flurry.Instance.events.Last(e => e.name == "StartLevel").parameters["levelId"]);
		LivesTests.RunUntil(() => UnityEngine.Object.FindObjectOfType<LostPopupScript>() != null);
		Click("LostPanel/No");
		Host.Run(5);
		Assert.Contains("LevelLost", events);
		Assert.Equal(id, Analytics.Flurry.Instance.userId);

		Click("ScenesSwitcher/SCORE/Canvas/Lost/Map");
		Host.Run(4);
		ChooseLevel(1);
		Host.Run(5);
		Click("ScenesSwitcher/GAMEPLAY/UI/Bot");
		// The bot wins the level; stepping continues until LevelUnlocked has been logged, which
		// happens after LevelWon.
		LivesTests.RunUntil(() => events.Contains("LevelUnlocked"));
		Assert.Equal("1", Analytics.Flurry.Instance.events.Last(e => e.name == "LevelWon").parameters["levelId"]);
		Assert.Contains("LevelUnlocked", events);
	}

	[Fact]
	public void SupportMailLinksAndAnalyticsParametersAreWrittenAsTheGameWritesThem()
	{
		StartGame();
		// The support mail: one "Name: value" line for each fact of the device, the version and both languages.
		string[] lines = HtmlProvider.GetSupportMailBody().Split('\n');
		// 21 parts because the body ends with a newline, which leaves the last part empty.
		Assert.Equal(21, lines.Length);
		Assert.Equal("", lines[20]);
		Assert.Equal("OS: " + SystemInfo.operatingSystem, lines[0]);
		Assert.Equal("Version : " + Versions.BundleId + " " + Versions.Version + " " + Versions.GitHash, lines[2]);
		Assert.Equal("Compass: No", lines[16]);
		Assert.Equal("Active Language: " + Localization.activeLanguage, lines[18]);

		// %%KEY%% tokens become their texts, every occurrence at once; a lone %% stays.
		MethodInfo translate = typeof(HtmlProvider).GetMethod("TranslateHtmlBody", BindingFlags.Instance | BindingFlags.NonPublic);
		Func<string, string> tr = body => (string)translate.Invoke(new HtmlProvider(), new object[] { body });
		Assert.Equal("Hi Close and Close!", tr("Hi %%Close%% and %%Close%%!"));
		// An unknown key is replaced by its bare name, so "%%NoSuchKey%%" becomes "NoSuchKey".
		Assert.Equal("Refill, NoSuchKey", tr("%%Refill%%, %%NoSuchKey%%"));
		Assert.Equal("100%% sure", tr("100%% sure"));

		// Store links: a bundle id, this game's own id, a publisher name, a web page.
		AppDescriptionUI.OpenMarket("com.some.App", true);
		// %BUNDLE_ID% is replaced by this game's Versions.BundleId. A name without dots becomes a
		// publisher search, and an http link is opened as it is.
		AppDescriptionUI.OpenMarket("%BUNDLE_ID%", true);
		AppDescriptionUI.OpenMarket("Some Publisher", true);
		AppDescriptionUI.OpenMarket("http://page.example/app", true);
		Assert.Equal(new[] { "market://details?id=com.some.App", "market://details?id=" + Versions.BundleId,
			"market://search?q=pub:Some Publisher", "http://page.example/app" }, Application.openedURLs);
		// Each of the four calls logs one "Menu - Open URL" event.
		Assert.Equal(4, events.Count(e => e == "Menu - Open URL"));

		// Parameters are logged as their keys and their values, each joined line by line.
		Analytica.logEvent("Some", new Dictionary<string, string> { { "a", "1" }, { "b", "2" } });
		// Keys are joined by newlines, then values, around " = ": {a:1, b:2} gives "a\nb = 1\n2"
		// inside a yellow colour tag.
		Assert.Contains("<color=yellow>a\nb = 1\n2</color>", log);
		Analytica.logEvent("Empty", new Dictionary<string, string>());
		// An empty dictionary leaves only " = " inside the tag.
		Assert.Contains("<color=yellow> = </color>", log);
		Analytica.logEvent("None");
		Assert.Empty(Analytics.Flurry.Instance.events.Last().parameters);
	}
}
