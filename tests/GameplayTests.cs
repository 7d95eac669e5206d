using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Playing a level: the modes, the stage effects, bonuses, pause and replay, the bot, and
/// the clock, combo, goal and number rules they rest on.
/// </summary>
public class GameplayTests : GameTest
{
	const string UI = "ScenesSwitcher/GAMEPLAY/UI/";
	const string PauseButtons = "ScenesSwitcher/GAMEPLAY/PauseCanvas/PausePanel/Buttons/";

	static void TapToTheEnd()
	{
		for (int i = 0; i < 100 && !module.ended; i++)
			Tap(chunk(module.nextNumber));
	}

	static void Press(Button button)
	{
		Host.pointerOverUI = true;
		button.Press();
		Host.Step();
		Host.pointerOverUI = false;
	}

	static float Area(Chunk c)
	{
		Vector3[] v = c.mesh.vertices;
		int[] t = c.mesh.triangles;
		float area = 0;
		for (int i = 0; i < t.Length; i += 3)
			area += Mathf.Abs(Vector3.Cross(v[t[i + 1]] - v[t[i]], v[t[i + 2]] - v[t[i]]).z) / 2;
		return area;
	}

	void NoErrors() => Assert.DoesNotContain(log, l => l.Contains("Exception"));

	static bool Shown(string scoreResult) => Find("ScenesSwitcher/SCORE/Canvas/" + scoreResult)?.activeSelf == true;

	[Fact]
	public void ClassicLevelIsTappedInOrderWithComboHintAndWon()
	{
		PlayLevel(0);
		Assert.NotNull(Find("ScenesSwitcher/GAMEPLAY/Countdown"));
		Assert.Equal(Enumerable.Range(1, 10), scene.chunks.Select(c => c.number));
		Assert.Equal("1", text(UI + "NextNumber/Text"));

		Tap(chunk(1));
		Assert.Equal("2", text(UI + "NextNumber/Text"));
		Assert.Equal(1f, module.currentComboX);
		// A wrong tap breaks the combo and flashes that chunk.
		Chunk three = chunk(3);
		Tap(three);
		Assert.Equal(2, module.nextNumber);
		Assert.Equal(0f, module.currentComboX);
		Assert.True(three.chunkAdditions.color.r > controller.levelConfig.chunkmainColor.r + 0.1f);
		// The hint lights the next number after the combo time and 0.8 s more.
		Assert.True(chunk(2).chunkAdditions.numberZooming < 1.1f);
		Host.Run(module.maxComboTime + 1.2f);
		Assert.True(chunk(2).chunkAdditions.numberZooming > 1.4f);

		TapToTheEnd();
		Assert.True(module.won);
		Assert.Equal(11, module.nextNumber);
		Host.Run(4);
		Assert.True(Shown("Win"));
		NoErrors();
	}

	[Fact]
	public void TapsDuringTheIntroLeaveTheInterfaceFadingIn()
	{
		OpenMap(seconds: 4);
		legend.mapPointClicked(Find("ScenesSwitcher/LEGEND/LegendPivot/MapPoints/MapPoint0").GetComponent<MapPoint>());
		legend.preloadAndGotoGamePlay();
		Host.Run(0.5f);
		// A tap on a chunk of the new field before the intro has shown it does nothing.
		Tap(scene.field.chunkManager.chunks().Values.First(c => c.isActiveAndEnabled && c.number == 3));
		Assert.False(module.started);
		while (scene.chunks.Count < 10)
			Host.Step();
		CanvasGroup ui = Find("ScenesSwitcher/GAMEPLAY/UI").GetComponent<CanvasGroup>();
		Assert.True(ui.alpha < 1);
		Tap(chunk(3));
		Host.Run(2);
		Assert.Equal(1, ui.alpha);
		NoErrors();
	}

	[Fact]
	public void FadingAllChunksTakesThemToThatColour()
	{
		PlayLevel(0);
		// All but the hinted chunk, whose hint colour is still on its way.
		List<Chunk> free = scene.chunks.Where(c => !ChunkColorModificator.checkIfHasModificator(c)).ToList();
		Assert.Equal(9, free.Count);
		scene.FadeAllChunksToColor(Color.red);
		Host.Run(1);
		Assert.All(free, c => Assert.True(c.chunkAdditions.color.r > 0.95f && c.chunkAdditions.color.b < 0.05f));
	}

	[Fact]
	public void ClockAndComboFollowTheModule()
	{
		PlayLevel(0);
		float dt = Host.frameTime;
		Tap(chunk(1));
		Assert.InRange(module.currentComboTime, module.maxComboTime - 2 * dt, module.maxComboTime);
		// Half of the 3 s combo window left: the next right tap gives back half a second.
		Host.Run(1.5f - dt);
		float before = module.timeLeft, comboLeft = module.currentComboTime - dt;
		Assert.InRange(comboLeft / module.maxComboTime, 0.45f, 0.55f);
		Tap(chunk(2));
		Assert.InRange(module.timeLeft - (before - 2 * dt + comboLeft / module.maxComboTime), -0.001f, 0.001f);
		Assert.Equal(2f, module.currentComboX);
		// A wrong tap gives nothing back and ends the combo window.
		before = module.timeLeft;
		Tap(chunk(5));
		Assert.InRange(module.timeLeft - (before - 2 * dt), -0.001f, 0.001f);
		Assert.Equal(0f, module.currentComboTime);
		// The combo lapses when its window runs out; time given back never passes maxTime.
		Tap(chunk(3));
		Assert.Equal(1f, module.currentComboX);
		Host.Run(module.maxComboTime + 0.2f);
		Assert.Equal(0f, module.currentComboX);
		Tap(chunk(4));
		module.timeLeft = module.maxTime - 0.1f;
		Tap(chunk(5));
		Assert.True(module.timeLeft <= module.maxTime);
		// At zero the module ends.
		module.timeLeft = 0.05f;
		Host.Run(0.2f);
		Assert.True(module.ended);
		Assert.Equal("00.00", text(UI + "Time/Text"));
	}

	[Fact]
	public void EndlessRenumbersEachRightTapAndWinsPastTheFirstStar()
	{
		PlayLevel(9, config => { config.module.maxTime = 4; config.okgoodperfect = new[] { 3, 5, 8 }; config.defaultBonusFreq = config.bonusFreq = 0; });
		int count = module.numbersCount;
		Chunk one = chunk(1);
		for (int n = 1; n <= 4; n++)
			Tap(chunk(n));
		Assert.Equal(count + 4, module.numbersCount);
		Assert.Equal(count + 1, one.number);
		Assert.Equal(Enumerable.Range(5, count), scene.chunks.Select(c => c.number).OrderBy(n => n));
		Assert.False(module.ended);
		// The elapsed time and the combo window go with the clock, once each frame.
		float elapsed = module.timeElapsed, combo = module.currentComboTime;
		Host.Run(1);
		Assert.InRange(module.timeElapsed - elapsed, 0.99f, 1.01f);
		Assert.InRange(combo - module.currentComboTime, 0.99f, 1.01f);
		Host.Run(4);
		Assert.True(module.won);
		Host.Run(4);
		Assert.True(Shown("Win"));
		NoErrors();
	}

	[Fact]
	public void MemoryHidesTheNumbersOneByOneAndATapShowsOneAgain()
	{
		PlayLevel(5);
		Assert.False(scene.hintEnabled);
		int hidden = scene.chunks.Count(c => c.chunkAdditions.effectsAnimator != null);
		Host.Run(1);
		Assert.True(scene.chunks.Count(c => c.chunkAdditions.effectsAnimator != null) > hidden);
		Host.Run(4);
		Assert.All(scene.chunks, c => Assert.Equal("MemoryHide", c.chunkAdditions.chunkNumberAnimator.currentState));

		Tap(chunk(1));
		Assert.Null(chunk(1).chunkAdditions.effectsAnimator);
		Assert.Equal("MemoryShow", chunk(1).chunkAdditions.chunkNumberAnimator.currentState);
		// A wrong tap shows that number for a moment and hides it again.
		Chunk four = chunk(4);
		Tap(four);
		Assert.Equal("MemoryShow", four.chunkAdditions.chunkNumberAnimator.currentState);
		Host.Run(1.6f);
		Assert.Equal("MemoryHide", four.chunkAdditions.chunkNumberAnimator.currentState);
		Assert.NotNull(four.chunkAdditions.effectsAnimator);

		TapToTheEnd();
		Assert.True(module.won);
		NoErrors();
	}

	[Fact]
	public void RemoveDeletesRightChunksUpToFiveBeforeTheLastAndTheFieldClosesUp()
	{
		PlayLevel(3);
		Assert.Equal(12, scene.chunks.Count);
		Chunk one = chunk(1);
		List<Chunk> others = scene.chunks.Where(c => c != one).ToList();
		float area = others.Sum(Area);
		Tap(one);
		Host.Run(1.5f);
		Assert.True(one == null, "not deleted");
		Assert.Equal(11, scene.chunks.Count);
		float after = others.Sum(Area);
		Assert.True(after > area * 1.02f, area + " -> " + after);

		for (int n = 2; n <= 12; n++) {
			Tap(chunk(n));
			Host.Run(1);
		}
		Assert.True(module.won);
		// 8 .. 12 stay.
		Assert.Equal(5, scene.field.chunkManager.chunks().Values.Count(c => c.gameObject.activeSelf));
		NoErrors();
	}

	[Fact]
	public void SwapExchangesNumbersAndStopsWithTheLevel()
	{
		UnityEngine.Random.InitState(3);
		PlayLevel(4);
		Dictionary<Chunk, int> numbers = scene.chunks.ToDictionary(c => c, c => c.number);
		bool swapped = false;
		while (!module.ended && !swapped) {
			Tap(chunk(module.nextNumber));
			Host.Run(0.5f);
			swapped = scene.chunks.Any(c => c.number != numbers[c]);
		}
		Assert.True(swapped);
		List<Chunk> pair = scene.chunks.Where(c => c.number != numbers[c]).ToList();
		Assert.Equal(2, pair.Count);
		Assert.Equal(numbers[pair[0]], pair[1].number);
		Assert.Equal(numbers[pair[1]], pair[0].number);

		TapToTheEnd();
		Assert.True(module.won);
		Assert.False(controller.levelConfig.modificator.enabled);
		NoErrors();
	}

	/// <summary>
	/// Level 8, remove and swap, tapped three at a time: a swap that comes due after one of its
	/// chunks was tapped is left out, so each number still to come stays on a chunk and the round is won.
	/// </summary>
	[Fact]
	public void SwapLeavesOutAChunkTappedBeforeItIsDue()
	{
		UnityEngine.Random.InitState(40);
		PlayLevel(8);
		while (!module.ended) {
			for (int n = 0; n < 3 && !module.ended; n++) {
				Assert.True(chunk(module.nextNumber) != null, "no chunk holds " + module.nextNumber);
				Tap(chunk(module.nextNumber));
				Host.Run(0.1f);
			}
			if (!module.ended)
				Host.Run(3);
		}
		Assert.True(module.won);
		NoErrors();
	}

	[Fact]
	public void CrazyNumbersTurnAChunksNumberOnEachTap()
	{
		PlayLevel(7);
		Tap(chunk(1));
		Host.Run(0.3f);
		Chunk turned = Assert.Single(scene.chunks, c => c.chunkAdditions.rotated);
		Assert.StartsWith("Rotate", turned.chunkAdditions.chunkNumberAnimator.currentState);
		Assert.NotNull(turned.chunkAdditions.GetComponentsInChildren<Transform>().FirstOrDefault(t => t.name.Contains("RotateEffect")));
		TapToTheEnd();
		Assert.True(module.won);
		NoErrors();
	}

	[Fact]
	public void FireFreezesChunksThatAreTappedFreeAndIsPutOutAtTheEnd()
	{
		PlayLevel(11);
		Host.Run(2);
		Chunk frozen = scene.chunks.First(c => c.chunkAdditions.isOnFire);
		Assert.True(frozen.number > module.nextNumber + 1);
		int count = module.numbersCount;
		// Tapping it out of turn leaves it frozen.
		Tap(frozen);
		Assert.True(frozen.chunkAdditions.isOnFire);
		while (module.nextNumber < frozen.number)
			Tap(chunk(module.nextNumber));
		Tap(frozen);
		Assert.False(frozen.chunkAdditions.isOnFire);
		Assert.True(module.numbersCount > count);
		Assert.Equal(module.numbersCount, frozen.number);

		TapToTheEnd();
		Assert.True(module.won);
		Host.Run(1);
		Assert.DoesNotContain(scene.field.chunkManager.chunks().Values, c => c.chunkAdditions.isOnFire);
		Assert.Empty(scene.field.GetComponentsInChildren<ChunkIceScrpit>());
		NoErrors();
	}

	[Fact]
	public void BonusChunksFreezeTheClockOrShowTheNextNumbers()
	{
		UnityEngine.Random.InitState(5);
		PlayLevel(6);
		module.levelConfig.bonusFreq = 0;
		chunk(2).chunkAdditions.addBonus(Bonus.BonusType.FreezeTime);
		chunk(3).chunkAdditions.addBonus(Bonus.BonusType.ShowNextPrev);
		// A type with no bonus of its own adds nothing.
		chunk(4).chunkAdditions.addBonus(Bonus.BonusType.SuperTime);
		Assert.Null(Find("SuperTime"));
		Tap(chunk(1));
		Assert.Equal(2, scene.chunks.Count(c => c.chunkAdditions.bonus != null));
		Tap(chunk(2));
		float frozenAt = module.timeLeft;
		Host.Run(controller.settingsProfile.bonusFreezesTimeForSeconds - 0.5f);
		Assert.InRange(module.timeLeft, frozenAt - 0.1f, frozenAt + 0.1f);
		Host.Run(1.5f);
		Assert.True(module.timeLeft < frozenAt - 0.5f);

		Tap(chunk(3));
		Host.Run(1);
		for (int n = 4; n <= 8; n++)
			Assert.True(chunk(n).chunkAdditions.numberZooming > 1.4f);
		Assert.True(chunk(9).chunkAdditions.numberZooming < 1.1f);

		// At frequency 1 right taps put a bonus on a later chunk, never on the last four.
		module.levelConfig.bonusFreq = 1;
		while (module.nextNumber < 9 && !scene.chunks.Any(c => c.chunkAdditions.bonus != null))
			Tap(chunk(module.nextNumber));
		Chunk placed = Assert.Single(scene.chunks, c => c.chunkAdditions.bonus != null);
		Assert.InRange(placed.number, module.nextNumber, module.numbersCount - 4);
		NoErrors();
	}

	[Fact]
	public void PauseStopsClockAndTapsAndResumeGoesOn()
	{
		PlayLevel(0);
		RectTransform panel = Find("ScenesSwitcher/GAMEPLAY/PauseCanvas/PausePanel").GetComponent<RectTransform>();
		Assert.Equal(1920, panel.anchoredPosition.y);
		Click(UI + "PauseButton");
		float time = module.timeLeft;
		Host.Run(1);
		Assert.True(scene.paused);
		Assert.Equal(0, panel.anchoredPosition.y);
		Assert.Equal(time, module.timeLeft);
		Tap(chunk(1));
		Assert.Equal(1, module.nextNumber);

		Click(PauseButtons + "Resume");
		Host.Run(1);
		Assert.False(scene.paused);
		Assert.Equal(1920, panel.anchoredPosition.y);
		Assert.True(module.timeLeft < time);
		Tap(chunk(1));
		Assert.Equal(2, module.nextNumber);
	}

	[Fact]
	public void RestartIsFreeUpToThreeElseCostsALifeAndRReplaysAtOnce()
	{
		PlayLevel(0);
		Tap(chunk(1));
		Tap(chunk(2));
		Click(UI + "PauseButton");
		Click(PauseButtons + "Restart");
		Host.Run(5);
		Assert.Equal(1, module.nextNumber);
		Assert.True(module.started);
		Assert.Equal(3, controller.userProfile.data.heartsNum);

		for (int n = 1; n <= 4; n++)
			Tap(chunk(n));
		Click(UI + "PauseButton");
		Click(PauseButtons + "Restart");
		Host.Run(1);
		ReplayForLifePopup popup = UnityEngine.Object.FindObjectOfType<ReplayForLifePopup>();
		Assert.Equal("3", popup.heartsNum.text);
		Press(popup.transform.Find("Popup/Replay").GetComponent<Button>());
		Host.Run(5);
		Assert.Equal(2, controller.userProfile.data.heartsNum);
		Assert.Equal(1, module.nextNumber);
		Assert.True(module.started);

		Tap(chunk(1));
		Host.PressKey(KeyCode.R);
		Host.Step();
		Assert.Equal(1, module.nextNumber);
		Assert.False(module.started);
		Host.Run(1);
		Assert.True(module.started);
		Assert.Equal(10, scene.chunks.Count);
		NoErrors();
	}

	[Fact]
	public void MapPastThreeAsksAndAYesTakesALifeAndOpensTheMap()
	{
		PlayLevel(0);
		for (int n = 1; n <= 3; n++)
			Tap(chunk(n));
		Click(UI + "PauseButton");
		Click(PauseButtons + "Map");
		Host.Run(1);
		ReplayForLifePopup popup = UnityEngine.Object.FindObjectOfType<ReplayForLifePopup>();
		Assert.True(scene.gameObject.activeSelf);
		Press(popup.transform.Find("Popup/Replay").GetComponent<Button>());
		Host.Run(4);
		Assert.Equal(2, controller.userProfile.data.heartsNum);
		Assert.False(scene.gameObject.activeSelf);
		Assert.True(legend.gameObject.activeSelf);
		NoErrors();
	}

	[Fact]
	public void MapLeavesTheLevelAndAnotherCanBeChosenAfterTheScore()
	{
		PlayLevel(0);
		Click(UI + "PauseButton");
		Click(PauseButtons + "Map");
		Host.Run(4);
		Assert.False(scene.gameObject.activeSelf);
		Assert.True(legend.gameObject.activeSelf);
		Assert.Equal(3, controller.userProfile.data.heartsNum);

		// The score's Map destroys the gameplay scene; choosing a level builds a new one.
		ChooseLevel(1);
		TapToTheEnd();
		Host.Run(4);
		Click("ScenesSwitcher/SCORE/Canvas/Win/Map");
		Host.Run(4);
		Assert.True(scene == null);
		ChooseLevel(0);
		Assert.Equal("GAMEPLAY", scene.name);
		TapToTheEnd();
		Assert.True(module.won);
		NoErrors();
	}

	/// <summary>
	/// Every shipped level, chosen on the map, is won by the bot, and the four modes and the three
	/// effects each stand on a level. In memory mode the effect leaves the hiding alone: the bot
	/// stops past 6 and the numbers still ahead are all hidden.
	/// </summary>
	[Fact]
	public void BotWinsEveryShippedLevelInItsMode()
	{
		HashSet<string> kinds = new HashSet<string>();
		for (int level = 0; level <= 15; level++) {
			Restart();
			PlayLevel(level);
			kinds.Add(module.GetType().Name);
			kinds.Add(controller.levelConfig.modificator.GetType().Name);
			Click(UI + "Bot");
			if (module is GameplayModuleMemory) {
				while (module.nextNumber <= 6)
					Host.Step();
				Click(UI + "Bot");
				Host.Run(5);
				Assert.All(scene.chunks.Where(c => c.number >= module.nextNumber), c => Assert.Equal("MemoryHide", c.chunkAdditions.chunkNumberAnimator.currentState));
				Click(UI + "Bot");
			}
			for (float t = 0; t < 120 && !Shown("Win"); t += Host.frameTime)
				Host.Step();
			Assert.True(Shown("Win"), "level " + level);
			// The bot, still on, taps nothing once the score screen has taken the field away.
			Host.Run(3);
		}
		Assert.Equal(new[] { "GameplayModuleClassic", "GameplayModuleEndless", "GameplayModuleMemory", "GameplayModuleRemovable",
			"ModificatorCrazyNumbers", "ModificatorFire", "ModificatorSwap", "StageModificator" }, kinds.OrderBy(k => k, StringComparer.Ordinal));
		NoErrors();
	}

	[Fact]
	public void MemoryTappedAheadOfTheHidingEndsItAtTheLastChunk()
	{
		StartGame();
		Click("ScenesSwitcher/LOGO/Canvas/Play");
		Host.Run(4);
		controller.userProfile.data.lastLevelPlayed = 5;
		legend.mapPointClicked(Find("ScenesSwitcher/LEGEND/LegendPivot/MapPoints/MapPoint5").GetComponent<MapPoint>());
		legend.preloadAndGotoGamePlay();
		// The numbers are tapped as soon as the chunks are there, before the first is hidden.
		while (scene == null || scene.chunks.Count < 10)
			Host.Step();
		while (module.nextNumber < module.numbersCount)
			Tap(chunk(module.nextNumber));
		Host.Run(3);
		// The hiding catches up with the number the player needs next and hides it.
		Assert.Equal("MemoryHide", chunk(module.nextNumber).chunkAdditions.chunkNumberAnimator.currentState);
		TapToTheEnd();
		Assert.True(module.won);
		NoErrors();
	}

	[Fact]
	public void EachModesGoal()
	{
		var classic = new GameplayModuleClassic { numbersCount = 10, nextNumber = 10 };
		var memory = new GameplayModuleMemory { numbersCount = 10, nextNumber = 10 };
		var remove = new GameplayModuleRemovable { numbersCount = 10, nextNumber = 10 };
		Assert.False(classic.isGoal() || memory.isGoal() || remove.isGoal());
		classic.nextNumber = memory.nextNumber = remove.nextNumber = 11;
		Assert.True(classic.isGoal() && memory.isGoal() && remove.isGoal());
		var endless = new GameplayModuleEndless { timeLeft = 0.1f, nextNumber = 100 };
		Assert.False(endless.isGoal());
		endless.timeLeft = 0;
		Assert.True(endless.isGoal());
		Assert.False(new GameplayModule { nextNumber = 100, numbersCount = 1 }.isGoal());
	}

	[Fact]
	public void NumberPoolGivesEachNumberOnceInOrderOrShuffledThenZero()
	{
		PlayLevel(0);
		// Not shuffled: taken from the end, so the chunks built first get the highest numbers.
		List<Chunk> built = scene.field.chunkManager.chunks().Values.Where(c => c.gameObject.activeSelf).ToList();
		Assert.Equal(Enumerable.Range(1, 10).Reverse(), built.Select(c => c.number));
		Assert.Equal(0, scene.getNextAvailableNumber());

		Click(UI + "PauseButton");
		Click(PauseButtons + "Map");
		Host.Run(4);
		ChooseLevel(3);
		built = scene.field.chunkManager.chunks().Values.Where(c => c.gameObject.activeSelf).ToList();
		Assert.Equal(Enumerable.Range(1, 12), built.Select(c => c.number).OrderBy(n => n));
		Assert.NotEqual(Enumerable.Range(1, 12).Reverse(), built.Select(c => c.number));
		Assert.Equal(0, scene.getNextAvailableNumber());
	}
}
