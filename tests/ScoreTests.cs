using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The score screen and the saved progress.
/// </summary>
public class ScoreTests : GameTest
{
	const string Score = "ScenesSwitcher/SCORE/Canvas/";
	const string Points = "ScenesSwitcher/LEGEND/LegendPivot/MapPoints/";

	static UserProfile profile => controller.userProfile;

	// A part of the score screen, active or not.
	static GameObject Part(string path) => Find("ScenesSwitcher/SCORE").transform.Find("Canvas/" + path).gameObject;
	static string Text(string path) => Part(path).GetComponent<Text>().text;
	static string[] Stars() => new[] { 0, 1, 2 }.Select(i => Part("Win/Stars/Star" + i).GetComponent<Animator>().currentState).ToArray();

	// From the map, a level won by the bot.
	static void PlayWithBot(int level)
	{
		ChooseLevel(level);
		Click("ScenesSwitcher/GAMEPLAY/UI/Bot");
		WaitForScore(40);
	}

	// Level 1 from the logo, won by the bot.
	static void WinLevel1()
	{
		Click("ScenesSwitcher/LOGO/Canvas/Play");
		Host.Run(3);
		PlayWithBot(1);
	}

	[Fact]
	public void AWonLevelCountsUpItsTimeGivesItsStarsSavesTheRecordAndUnlocksTheNext()
	{
		StartGame();
		WinLevel1();
		GameLevelConfig config = controller.levelConfig;
		Host.Run(1.5f);
		string counting = Text("Result");
		Host.Run(4.5f);
		float time = profile.getResultForLevel(1);
		Assert.InRange(time, 1f, 25f);
		Assert.Equal(Utils.FloatToTime(time, "0:00.00"), Text("Result"));
		Assert.NotEqual(Text("Result"), counting);
		Assert.NotEqual("0:00.00", counting);
		Assert.Equal(config.uiColor, Part("Result").GetComponent<Text>().color);
		Assert.True(Part("Win").activeSelf);
		Assert.False(Part("Lost").activeSelf);
		Assert.Equal("Level 1 won!", Text("Win/Title"));
		Assert.Equal(config.uiColor, Part("Win/Title").GetComponent<Text>().color);
		Assert.Equal(config.shadowColor - new Color(0, 0, 0, 0.35f), Part("Bg").GetComponent<Image>().color);
		Assert.Equal(new[] { "Fill", "Fill", "Fill" }, Stars());
		Assert.Equal(3f, profile.getStarsForLevel(1));
		Assert.True(Part("Win/Particles").activeSelf);
		Assert.True(Part("Win/Rewards/Cup").activeSelf);
		Assert.Equal("NEW RECORD!", Text("Win/Rewards/Cup/Ribbon"));
		Assert.Equal(2, profile.data.lastLevelUnlocked);
		Assert.Equal(1, profile.data.gamesCompleted);
		Assert.True(File.Exists(Path.Combine(dataDir, "userProfileData.gd")));
	}

	[Fact]
	public void AReplayWithoutARecordKeepsItAndAWinWithoutAStarIsALoss()
	{
		StartGame(3);
		controller.userDoesHaveLives();
		profile.saveResultForLevel(1, 20f, 3);
		profile.data.lastLevelUnlocked = 2;
		// Slower than the record, on a level that is not the last unlocked one.
		HandOn(new GameplayModuleClassic(), 1, 30f, 10, true);
		Host.Run(6);
		Assert.Equal("0:30.00", Text("Result"));
		Assert.Equal(new[] { "Fill", "Fill", "IN" }, Stars());
		Assert.False(Part("Win/Particles").activeSelf);
		Assert.False(Part("Win/Rewards/Cup").activeSelf);
		Assert.Equal("20/3", profile.data.resultsAndStars[1]);
		Assert.Equal(2, profile.data.lastLevelUnlocked);
		Assert.Equal(5, profile.data.heartsNum);

		// An endless level ended below its first limit: shown and counted as a loss.
		Click(Score + "Win/Map");
		Host.Run(4);
		HandOn(new GameplayModuleEndless(), 2, 60f, 39, true);
		Host.Run(4);
		Assert.True(Part("Lost").activeSelf);
		Assert.False(Part("Win").activeSelf);
		Assert.Equal("39", Text("Result"));
		Assert.Equal(4, profile.data.heartsNum);
		Assert.Equal("0/0", profile.data.resultsAndStars[2]);
		Assert.Equal(2, profile.data.lastLevelUnlocked);
	}

	[Fact]
	public void ALostLevelShowsTheLostPanelTakesAHeartAndBringsTheMapMusicBack()
	{
		OpenMap();
		ChooseLevel(1);
		Assert.Equal(5, profile.data.heartsNum);
		Audio audio = Globals.Instance.audio;
		Assert.Equal(0f, audio.musicLegend.source.volume);
		// Time runs out; the boost offer is refused.
		Host.Run(62);
		LostPopupScript offer = Object.FindObjectOfType<LostPopupScript>();
		Host.pointerOverUI = true;
		offer.GetComponentsInChildren<Button>().First(b => b.name == "No").Press();
		WaitForScore(5);
		Host.Run(3);
		Assert.False(Part("Win").activeSelf);
		Assert.True(Part("Lost").activeSelf);
		Assert.Equal("You lost", Text("Lost/Title"));
		Assert.True(Part("Lost/YouLostParticles").activeSelf);
		Assert.Equal(4, profile.data.heartsNum);
		Assert.Equal(1f, audio.musicLegend.source.volume);
		Assert.Equal(0f, audio.musicGameplay.source.volume);
		Assert.Equal(0f, profile.getResultForLevel(1));
		Assert.Equal(1, profile.data.lastLevelUnlocked);

		// Its lives button opens the lives popup.
		Click(Score + "Lost/Lives");
		Host.Run(1);
		Assert.NotNull(Find("ScenesSwitcher/SharedUICanvas/LivesPopup"));
	}

	[Fact]
	public void TheButtonsReplayGoToTheMapOrOnToTheNextLevel()
	{
		StartGame();
		WinLevel1();
		Host.Run(6);
		// Restart with no life left opens the lives popup and stays.
		profile.data.heartsNum = 0;
		profile.data.lastHeartTime = System.DateTime.Now.Ticks;
		Click(Score + "Win/Restart");
		Host.Run(1);
		Assert.NotNull(Find("ScenesSwitcher/SharedUICanvas/LivesPopup"));
		Assert.NotNull(Find("ScenesSwitcher/SCORE"));
		Click("ScenesSwitcher/SharedUICanvas/LivesPopup/Background");
		Host.Run(1);

		// With lives it replays the same level (the bot is still on).
		profile.data.heartsNum = 5;
		Click(Score + "Win/Restart");
		Host.Run(3);
		Assert.Null(Find("ScenesSwitcher/SCORE"));
		GameplayScene gameplay = Globals.Instance.scenesSwitcher.gameplayScene;
		Assert.True(gameplay.gameObject.activeSelf);
		Assert.Equal(1, gameplay.levelConfig.levelNumber);
		WaitForScore(40);
		Host.Run(6);
		Assert.Equal("Level 1 won!", Text("Win/Title"));

		// Map: back on the map, the level's point shows its stars.
		Click(Score + "Win/Map");
		Host.Run(4);
		Assert.Null(Find("ScenesSwitcher/SCORE"));
		Assert.Same(Globals.Instance.scenesSwitcher.legendScene, Globals.Instance.scenesSwitcher.currentScene);
		Assert.All(new[] { 1, 2, 3 }, i => Assert.True(Find(Points + "MapPoint1/ribbon/Star" + i).activeSelf));

		// Next: the map, on to the next level's popup, behind the level's transition.
		PlayWithBot(1);
		Host.Run(6);
		int logged = log.Count;
		Click(Score + "Win/Next");
		Host.Run(5);
		Assert.Contains("transition IN 5", log.Skip(logged));
		Assert.Null(Find("ScenesSwitcher/SCORE"));
		Assert.Equal(2, profile.data.lastLevelPlayed);
		Assert.Equal("Level 2", Object.FindObjectOfType<LegendPopup>().title.text);
	}

	[Fact]
	public void TheProgressIsThereAgainAtTheNextStart()
	{
		StartGame();
		Assert.Equal(1, profile.data.lastLevelUnlocked);
		Assert.Equal(5, profile.data.timeBoostsNum);
		// What earlier play left: boosts used, a life lost, sounds off, a later stage.
		profile.data.timeBoostsNum = 3;
		profile.data.heartsNum = 4;
		profile.data.lastHeartTime = System.DateTime.Now.Ticks;
		controller.soundsVolume = 0;
		controller.musicVolume = 0;
		controller.lastStage = 2;
		WinLevel1();
		Host.Run(6);
		string result = profile.data.resultsAndStars[1];

		Restart();
		StartGame();
		Assert.Equal(2, profile.data.lastLevelUnlocked);
		Assert.Equal(1, profile.data.lastLevelPlayed);
		Assert.Equal(result, profile.data.resultsAndStars[1]);
		Assert.Equal(4, profile.data.heartsNum);
		Assert.Equal(3, profile.data.timeBoostsNum);
		Assert.Equal(1, profile.data.gamesCompleted);
		Assert.Equal(0, controller.soundsVolume);
		Assert.Equal(0, controller.musicVolume);
		Assert.Equal(2, controller.lastStage);

		// An empty save starts a fresh profile.
		Restart();
		File.WriteAllBytes(Path.Combine(dataDir, "userProfileData.gd"), new byte[0]);
		StartGame();
		Assert.NotNull(Globals.Instance.audio);
		Assert.Equal(1, profile.data.lastLevelUnlocked);
		Assert.Equal(5, profile.data.timeBoostsNum);
		Assert.Equal(new[] { 0f, 0f }, profile.getResultArrayForLevel(1));
	}

	[Fact]
	public void StarsComeFromTheLevelsLimits()
	{
		GameplayModule timed = new GameplayModuleClassic();
		GameplayModule endless = new GameplayModuleEndless();
		timed.levelConfig = new GameLevelConfig { okgoodperfect = new[] { 40, 25, 15 } };
		endless.levelConfig = new GameLevelConfig { okgoodperfect = new[] { 40, 50, 60 } };
		// Timed, in seconds: one star for finishing, one for each of the first two limits met.
		Assert.Equal(1, ScoreScene.countStarsForModule(timed, 40.01f));
		Assert.Equal(2, ScoreScene.countStarsForModule(timed, 40f));
		Assert.Equal(3, ScoreScene.countStarsForModule(timed, 25f));
		// Endless, the count reached: one star for each limit reached, none below the first.
		Assert.Equal(0, ScoreScene.countStarsForModule(endless, 39f));
		Assert.Equal(1, ScoreScene.countStarsForModule(endless, 40f));
		Assert.Equal(2, ScoreScene.countStarsForModule(endless, 59f));
		Assert.Equal(3, ScoreScene.countStarsForModule(endless, 60f));
	}

	[Fact]
	public void ResultsAreKeptAsResultSlashStarsPerLevel()
	{
		StartGame();
		// Never played, inside the 60 prepared levels or past them.
		Assert.Equal(new[] { 0f, 0f }, profile.getResultArrayForLevel(7));
		Assert.Equal(new[] { 0f, 0f }, profile.getResultArrayForLevel(60));
		profile.saveResultForLevel(7, 12.5f, 2);
		Assert.Equal("12.5/2", profile.data.resultsAndStars[7]);
		Assert.Equal(new[] { 12.5f, 2f }, profile.getResultArrayForLevel(7));
	}
}
