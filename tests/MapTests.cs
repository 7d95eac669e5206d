/*
 * Drives the map scene through the test host: each test opens the map, seeding saved progress
 * first inside the OpenMap callback when it needs some, then feeds pointer drags and taps,
 * advances game time with Host.Run and checks the scene objects found by path, the controller's
 * state and the profile data. The helpers share the Points path prefix: Point finds a map point by
 * index, Open decides whether it is unlocked, Drag plays a pointer gesture step by step and Popup
 * finds the level popup. Progress written through profile changes the live game state directly,
 * which is how tests stand in for played levels.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The map: stages, level points, choosing and playing a level, the tutorial, the automatic
/// move to the next level and the decor.
/// </summary>
public class MapTests : GameTest
{
	const string Points = "ScenesSwitcher/LEGEND/LegendPivot/MapPoints/";

	static UserProfileData profile => controller.userProfile.data;

	/// <summary>
	/// Resolves a point by its object name, so Point(4) looks up "MapPoint4" under the Points path.
	/// </summary>
	static MapPoint Point(int index) => Find(Points + "MapPoint" + index).GetComponent<MapPoint>();

	/// <summary>
	/// Presses at from, steps once, then moves in 15 equal steps that land exactly on from + by at
	/// i = 15. For by = (0, -1400) each step moves about 93 px. With release false the pointer
	/// stays down, so a test can read the state mid-drag.
	/// </summary>
	static void Drag(Vector2 from, Vector2 by, bool release = true)
	{
		Host.SetPointer(from, true);
		Host.Step();
		for (int i = 1; i <= 15; i++) {
			Host.SetPointer(from + by * (i / 15f), true);
			Host.Step();
		}
		if (release) {
			Host.SetPointer(from + by, false);
			Host.Step();
		}
	}

	/// <summary>
	/// A point counts as open only when its collider is enabled, so it takes taps, and its Number
	/// child is active. Failing either check means locked.
	/// </summary>
	static bool Open(MapPoint point) => point.GetComponent<BoxCollider2D>().enabled && point.transform.Find("Number").gameObject.activeSelf;

	/// <summary>
	/// Returns null when no level popup exists, which the tests read as closed.
	/// </summary>
	static LegendPopup Popup() => Object.FindObjectOfType<LegendPopup>();

	[Fact]
	public void MapOpensWithItsStagesPointsStarsLinesAndTitle()
	{
		// Runs before the map is shown. It unlocks up to level 3 and stores results for levels 1
		// and 2, whose part after the slash is the star count checked below: 3 gives the gold
		// point, 2 the silver one.
		OpenMap(() => {
			profile.lastLevelUnlocked = 3;
			profile.resultsAndStars[1] = "20/3";
			profile.resultsAndStars[2] = "30/2";
		});
		Assert.Same(legend, Globals.Instance.scenesSwitcher.currentScene);
		Assert.Equal("1. Dawn", Find("ScenesSwitcher/LEGEND/UICanvas/TitleStage1/Text").GetComponent<Text>().text);
		// The current stage (1) and its neighbours are built.
		foreach (string stage in new[] { "Stage1", "Stage2", "Stage3" })
			Assert.NotNull(Find("ScenesSwitcher/LEGEND/LegendPivot/Stages/" + stage));
		// Only the current stage and its neighbours are built, so Stage4 is absent at the start.
		Assert.Null(Find("ScenesSwitcher/LEGEND/LegendPivot/Stages/Stage4"));
		Assert.Equal(16, legend.mapPoints.Count);
		for (int i = 0; i < 16; i++)
			Assert.Equal(i <= 3, Open(Point(i)));
		Assert.Equal("HexLocked", Point(4).transform.Find("hex-fill").GetComponent<SpriteRenderer>().sprite.name);

		// Three stars: all stars and the gold look with particles; two stars: two of them.
		MapPoint gold = Point(1), silver = Point(2);
		Assert.All(gold.GetComponentInChildren<MapPointRibbon>().stars, s => Assert.True(s.gameObject.activeSelf));
		Assert.Equal("HexGold", gold.transform.Find("hex-fill").GetComponent<SpriteRenderer>().sprite.name);
		Assert.NotNull(gold.GetComponentInChildren<ParticleSystem>());
		Assert.Equal(new[] { true, true, false }, silver.GetComponentInChildren<MapPointRibbon>().stars.Select(s => s.gameObject.activeSelf));
		Assert.NotEqual("HexGold", silver.transform.Find("hex-fill").GetComponent<SpriteRenderer>().sprite.name);

		// A line from each point to the next.
		Assert.Equal(15, Find(Points + "LegendLines").transform.childCount);
		LineRenderer first = Find(Points + "LegendLines/Line1").GetComponent<LineRenderer>(), second = Find(Points + "LegendLines/Line2").GetComponent<LineRenderer>();
		// Consecutive lines share an end point, so the path has no gaps. The next two checks allow
		// 100 units of slack against the points themselves.
		Assert.Equal(first.GetPosition(1), second.GetPosition(0));
		Assert.True(Vector3.Distance(first.GetPosition(0), Point(0).transform.localPosition) < 100);
		Assert.True(Vector3.Distance(second.GetPosition(1), Point(2).transform.localPosition) < 100);
	}

	[Fact]
	public void DraggingPastAStageChangesTheCurrentStage()
	{
		OpenMap(() => profile.lastLevelUnlocked = 15);
		float before = Find("/Cameras/LegendCamera").transform.position.y;
		// Repeats the 1400 px downward drag until lastStage reaches 2, at most eight times, so the
		// test does not depend on how far one drag scrolls.
		for (int i = 0; i < 8 && controller.lastStage < 2; i++) {
			Drag(new Vector2(540, 1700), new Vector2(0, -1400));
			Host.Run(1);
		}
		Assert.True(Find("/Cameras/LegendCamera").transform.position.y > before + 1000);
		Assert.Equal(2, controller.lastStage);
		// Gives the stage title 0.7 s to show before it is read.
		Host.Run(0.7f);
		Assert.Equal("2. Meadow", Find("ScenesSwitcher/LEGEND/UICanvas/TitleStage2/Text").GetComponent<Text>().text);
		// Stage index 2 keeps 1..3: the first stage is destroyed and the fourth built.
		Assert.Null(Find("ScenesSwitcher/LEGEND/LegendPivot/Stages/Stage1"));
		Assert.NotNull(Find("ScenesSwitcher/LEGEND/LegendPivot/Stages/Stage4"));
		Assert.Equal(new[] { 1, 2, 3 }, legend.stages.Keys.OrderBy(k => k));
		// The points moved with the map camera, and the lines still meet them.
		for (int i = 1; i < legend.mapPoints.Count; i++) {
			LineRenderer line = Find(Points + "LegendLines/Line" + i).GetComponent<LineRenderer>();
			Assert.Equal(legend.mapPoints[i - 1].transform.localPosition, line.GetPosition(0));
			Assert.Equal(legend.mapPoints[i].transform.localPosition, line.GetPosition(1));
		}
	}

	[Fact]
	public void TheMapSpringsBackAtItsEnds()
	{
		OpenMap();
		// Only the first level is open: the top is a little above the start.
		Drag(new Vector2(540, 1700), new Vector2(0, -1400), false);
		// The pointer is still held, so the target can be read while it is pulled past the top:
		// between 100 and 250 here.
		Assert.InRange(controller.legendTargetY, 100, 250);
		// (540, 1700) moved by (0, -1400) ends at (540, 300), so the release happens where the
		// drag stopped and adds no movement. Three seconds then let the target settle near zero.
		Host.SetPointer(new Vector2(540, 300), false);
		Host.Run(3);
		Assert.InRange(controller.legendTargetY, -5, 10);

		// Below the bottom it comes back to zero.
		Drag(new Vector2(540, 300), new Vector2(0, 1400), false);
		Assert.True(controller.legendTargetY < -100);
		// Same idea the other way: (540, 300) plus (0, 1400) is (540, 1700).
		Host.SetPointer(new Vector2(540, 1700), false);
		Host.Run(3);
		Assert.InRange(controller.legendTargetY, -1, 5);
	}

	[Fact]
	public void TappingAnOpenPointLoadsTheLevelAndOpensItsPopup()
	{
		OpenMap();
		Tap(Point(1).gameObject);
		Host.Run(1);
		GameLevelConfig config = controller.levelConfig;
		Assert.Same(Point(1), controller.lastMapPointSelected);
		Assert.Same(config, Point(1).levelConfig);
		Assert.IsType<GameplayModuleClassic>(config.module);
		Assert.IsType<StageModificator>(config.modificator);
		Assert.Equal(FieldGenerator.FieldType.Cuts, config.fieldType);
		// Packs five values into one array for a single comparison: level 1, stage 2, 2 cuts, 60 s
		// of time cast to int and 10 numbers.
		Assert.Equal(new[] { 1, 2, 2, 60, 10 }, new[] { config.levelNumber, config.stageNumber, config.maxCuts, (int)config.module.maxTime, config.module.numbersCount });
		Assert.Equal(3f, config.module.maxComboTime);
		Assert.Equal(new[] { 40, 25, 15 }, config.okgoodperfect);
		// The colour is given as 0–255 channels divided down to Unity's 0–1 range.
		Assert.Equal(new Color(109 / 255f, 242 / 255f, 220 / 255f), config.chunkmainColor);
		LegendPopup popup = Popup();
		Assert.Equal("Level 1", popup.title.text);
		Assert.Equal(Localization.Localize("Classic"), popup.description.text);
		// While the popup is open the map ignores input, and closing the popup gives it back.
		Assert.False(legend.controllable);

		// A tap on the background closes it and gives the map back.
		Click("LegendBg");
		Host.Run(1);
		Assert.Null(Popup());
		Assert.True(legend.controllable);
	}

	[Fact]
	public void LockedPointsDoNothingAndWithoutLivesTheLivesPopupOpens()
	{
		OpenMap();
		// Point 2 is locked with default progress, so the tap selects nothing and opens no popup.
		Tap(Point(2).gameObject);
		Host.Run(1);
		Assert.Null(Popup());
		Assert.Null(controller.lastMapPointSelected);

		profile.heartsNum = 0;
		// No hearts and a heart clock that starts now, so no heart comes back during the run. An
		// open point then opens the lives popup instead of the level popup.
		profile.lastHeartTime = System.DateTime.Now.Ticks;
		Tap(Point(1).gameObject);
		Host.Run(1);
		Assert.Null(Popup());
		Assert.NotNull(Find("ScenesSwitcher/SharedUICanvas/LivesPopup"));
	}

	[Fact]
	public void PlayClosesThePopupAndStartsTheLevel()
	{
		OpenMap();
		Tap(Point(1).gameObject);
		Host.Run(1);
		GameLevelConfig config = Point(1).levelConfig;
		Click("LegendPanel/Play");
		// Two seconds cover the switch from the map to gameplay. The level played is then recorded
		// as 1.
		Host.Run(2);
		Assert.Null(Popup());
		Assert.Equal(1, profile.lastLevelPlayed);
		GameplayScene gameplay = Globals.Instance.scenesSwitcher.gameplayScene;
		Assert.True(gameplay.gameObject.activeSelf);
		Assert.Same(config, gameplay.levelConfig);
		Assert.Contains(log, l => l.Contains("StartLevel"));
		Assert.False(legend.gameObject.activeSelf);
	}

	[Fact]
	public void TheTutorialButtonOpensTheTutorial()
	{
		// Level 1 is set as last played so the check below shows the tutorial resetting it to 0.
		OpenMap(() => profile.lastLevelPlayed = 1);
		Tap(Find(Points + "TutorialButton"));
		Host.Run(0.5f);
		TutorialScript tutorial = Object.FindObjectOfType<TutorialScript>();
		Assert.NotNull(tutorial);
		Assert.Same(Globals.Instance.scenesSwitcher.transform, tutorial.transform.parent);
		Assert.Equal(0, profile.lastLevelPlayed);
		Assert.Equal("Tutorial", Find(Points + "TutorialButton/Text").GetComponent<TextMesh>().text);
		// After six seconds the tutorial has removed itself.
		Host.Run(6);
		Assert.Null(Object.FindObjectOfType<TutorialScript>());
	}

	[Fact]
	public void AfterAWonLevelTheMapMovesToTheNextOne()
	{
		OpenMap();
		// Hides the map first, as starting a level would, before coming back to it.
		legend.disappear();
		Host.Run(1.5f);
		// What a won level 1 leaves: the next level unlocked, then the score screen's "next".
		profile.lastLevelPlayed = 1;
		profile.lastLevelUnlocked = 2;
		// Moves lastLevelPlayed on by one, from 1 to 2, and opens that level's popup.
		Globals.Instance.scenesSwitcher.gotoMapAndNextLevel();
		Host.Run(3);
		Assert.Equal(2, profile.lastLevelPlayed);
		Assert.True(Open(Point(2)));
		Assert.Same(Point(2), controller.lastMapPointSelected);
		Assert.Equal("Level 2", Popup().title.text);
		Assert.IsType<GameplayModuleClassic>(Point(2).levelConfig.module);
		Assert.Equal(FieldGenerator.FieldType.Circles, Point(2).levelConfig.fieldType);

		// Replaying an older level: the next point is open already and stays open on the way.
		Click("LegendBg");
		Host.Run(1);
		// Starting from level 0 while level 2 is unlocked, the move goes to level 1 and leaves
		// lastLevelUnlocked at 2.
		profile.lastLevelPlayed = 0;
		Globals.Instance.scenesSwitcher.gotoMapAndNextLevel();
		Host.Run(0.5f);
		// Checked halfway through the move: point 1 was open before and has not been relocked.
		Assert.True(Open(Point(1)));
		Host.Run(2.5f);
		Assert.Equal(1, profile.lastLevelPlayed);
		Assert.Equal(2, profile.lastLevelUnlocked);
		Assert.Equal("Level 1", Popup().title.text);
	}

	[Fact]
	public void TheDecorMovesAndItsSoundsFollowTheSoundSetting()
	{
		OpenMap();
		const string stages = "ScenesSwitcher/LEGEND/LegendPivot/Stages/";
		Transform bat = Find(stages + "Stage1/bat").transform, firefly = Find(stages + "Stage1/Firefly").transform;
		Transform cloud = Find(stages + "Stage2/Cloud").transform, butterfly = Find(stages + "Stage2/Butterfly").transform;
		Transform hull = Find(stages + "Stage2/Boat/Hull").transform, shadow = Find(stages + "Stage2/Boat/Shadow").transform;
		Transform sign = Find(stages + "Stage3/Sign").transform, glow = Find(stages + "Stage3/Lantern/Glow").transform, fish = Find(stages + "Stage3/Fish").transform;
		SpriteRenderer star = Find(stages + "Stage2/Star").GetComponent<SpriteRenderer>();
		Assert.True(bat.localPosition.x < -1000);
		Assert.True(Find(stages + "Stage2/Sun").GetComponent<SpriteRenderer>().enabled);
		// The first decor of stage index 1, whose swing strength is checked after the drag.
		Transform tree = legend.stages[1].decors[0].transform;
		var moving = new[] { firefly, cloud, butterfly, hull, sign, glow, fish, tree };
		// Records the starting positions so each decor can be shown to have moved.
		Vector3[] at = moving.Select(t => t.localPosition).ToArray();
		Color starColor = star.color;
		Quaternion fishTurn = fish.localRotation;
		Drag(new Vector2(540, 1000), new Vector2(0, -300));
		Host.Run(0.5f);
		// The decor's swing settles as the map finishes appearing.
		Assert.All(legend.stages[1].decors, d => Assert.Equal(0, d.xstrength, 2));
		for (int i = 0; i < moving.Length; i++)
			Assert.NotEqual(at[i], moving[i].localPosition);
		Assert.NotEqual(starColor, star.color);
		Assert.NotEqual(fishTurn, fish.localRotation);
		// The shadow keeps exactly the hull's position while the boat moves.
		Assert.Equal(hull.localPosition, shadow.localPosition);

		// A tap on the hero's sign makes the hero wave.
		Tap(Find(stages + "Stage1/HeroSign"));
		Assert.Equal("Wave", Find(stages + "Stage1/Hero/Graphics").GetComponent<Animator>().currentState);
		Assert.Equal("Hi!", Find(stages + "Stage1/HeroSign/TextMesh").GetComponent<TextMesh>().text);

		// The stages' sounds play at the sound volume and go quiet with the sounds switch.
		AudioSource ambient = Find(stages + "Stage2/Ambient").GetComponent<AudioSource>();
		Assert.True(ambient.isPlaying);
		Assert.Equal(1f, ambient.volume);
		// The Sounds button toggles: the first click brings volume to 0 and the second brings it
		// back to 1.
		Click("ScenesSwitcher/LEGEND/UICanvas/Settings/Panel/Sounds");
		Host.Run(1);
		Assert.Equal(0, controller.soundsVolume);
		Assert.Equal(0f, ambient.volume);
		Click("ScenesSwitcher/LEGEND/UICanvas/Settings/Panel/Sounds");
		Host.Run(1);
		Assert.Equal(1f, ambient.volume);
		// The hero's idle animation comes back every few seconds.
		Host.Run(3);
		Assert.Equal("Idle", Find(stages + "Stage1/Hero/Graphics").GetComponent<Animator>().currentState);
	}
}
