using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is one static world: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts a fresh game, as a player's first start, with its own save folder, and drives
/// it the way the Player does: load Main, step frames, tap and click.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	protected readonly List<string> log = new List<string>();

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
		// A new player: signed out, nothing on the server, nothing bought.
		Facebook.Unity.FB.LogOut();
		Parse.ParseClient.ResetStore();
		AndroidBillingPlugin.Reset();
		Restart();
		Application.logMessageReceived += OnLog;
	}

	void OnLog(string condition, string stackTrace, LogType type)
	{
		log.Add(condition);
	}

	/// <summary>
	/// Everything gone, as when the app is closed; the save folder stays.
	/// </summary>
	protected void Restart()
	{
		Host.Reset();
		// The same draws each run, so a test takes the same path every time.
		UnityEngine.Random.InitState(1);
		Host.quitRequested = false;
		Host.pointerOverUI = false;
		SetStatic(typeof(Globals), "sInstance", null);
		SetStatic(typeof(StoreManager), "_instance", null);
		SetStatic(typeof(Billing), "_instance", null);
		SetStatic(typeof(Analytics.MonoSingleton<Analytics.Flurry>), "s_Instance", null);
		SetStatic(typeof(Analytics.MonoSingleton<Analytics.Flurry>), "s_IsDestroyed", false);
		// A saved sign-in counts again once the new run initialises Facebook.
		typeof(Facebook.Unity.FB).GetProperty("IsInitialized").SetValue(null, false);
	}

	static void SetStatic(Type type, string field, object value)
	{
		type.GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
	}

	protected void StartGame(float seconds = 2)
	{
		Host.LoadScene("Main");
		Host.Run(seconds);
	}

	protected static GameObject Find(string path)
	{
		return GameObject.Find(path);
	}

	/// <summary>
	/// A tap on the button at that path, then a frame.
	/// </summary>
	protected static void Click(string path)
	{
		GameObject target = GameObject.Find(path);
		Assert.True(target != null, "nothing at " + path);
		Host.pointerOverUI = true;
		target.GetComponent<Button>().Press();
		Host.Step();
		Host.pointerOverUI = false;
	}

	/// <summary>
	/// Where the object is on screen, seen by the camera of highest depth that draws its layer.
	/// </summary>
	protected static Vector2 ScreenPoint(GameObject target)
	{
		Camera camera = Camera.allCameras.Where(c => (c.cullingMask & (1 << target.layer)) != 0).OrderByDescending(c => c.depth).First();
		Vector3 point = camera.WorldToScreenPoint(target.transform.position);
		return new Vector2(point.x, point.y);
	}

	/// <summary>
	/// A touch where the object is on screen for one frame, as the Player's tap.
	/// </summary>
	protected static void Tap(GameObject target)
	{
		Vector2 point = ScreenPoint(target);
		Host.SetPointer(point, true);
		Host.Step();
		Host.SetPointer(point, false);
		Host.Step();
	}

	protected static void Tap(string path)
	{
		Tap(GameObject.Find(path));
	}

	protected static GameController controller => Globals.Instance.gameController;
	protected static GameplayScene scene => Globals.Instance.scenesSwitcher.gameplayScene;
	protected static GameplayModule module => scene.gameplayModule;
	protected static LegendScene legend => Globals.Instance.scenesSwitcher.legendScene;

	protected static string text(string path) => Find(path).GetComponent<Text>().text;

	/// <summary>
	/// Starts the game, lets the test set the saved state, presses Play on the logo and waits for the map.
	/// </summary>
	protected void OpenMap(Action prepare = null, float seconds = 3)
	{
		StartGame();
		prepare?.Invoke();
		Click("ScenesSwitcher/LOGO/Canvas/Play");
		Host.Run(seconds);
	}

	/// <summary>
	/// Opens the map, with three hearts, and chooses the level.
	/// </summary>
	protected void PlayLevel(int level, Action<GameLevelConfig> change = null)
	{
		OpenMap(seconds: 4);
		controller.userProfile.data.heartsNum = 3;
		ChooseLevel(level, change);
	}

	/// <summary>
	/// From the map, chooses the level as its point and the level popup's Play do; `change` may
	/// alter the level's config first. Waits until play has started.
	/// </summary>
	protected static void ChooseLevel(int level, Action<GameLevelConfig> change = null)
	{
		controller.userProfile.data.lastLevelPlayed = level;
		legend.mapPointClicked(Find("ScenesSwitcher/LEGEND/LegendPivot/MapPoints/MapPoint" + level).GetComponent<MapPoint>());
		change?.Invoke(controller.levelConfig);
		legend.preloadAndGotoGamePlay();
		Host.Run(5);
		Assert.True(module.started);
	}

	protected static Chunk chunk(int number) => scene.chunkByNumber(number);

	/// <summary>
	/// A touch on the chunk for one frame, where the gameplay camera shows it, as the Player's tap.
	/// </summary>
	protected static void Tap(Chunk target)
	{
		Camera camera = Globals.Instance.cameras.gameplayCamera.GetComponent<Camera>();
		Vector3 p = camera.WorldToScreenPoint(target.transform.position);
		Host.SetPointer(new Vector2(p.x, p.y), true);
		Host.Step();
		Host.SetPointer(new Vector2(p.x, p.y), false);
		Host.Step();
	}

	/// <summary>
	/// Frames until the score screen is there.
	/// </summary>
	protected static void WaitForScore(float seconds)
	{
		for (float t = 0; t < seconds && Find("ScenesSwitcher/SCORE") == null; t += Host.frameTime) Host.Step();
		Assert.NotNull(Find("ScenesSwitcher/SCORE"));
	}

	/// <summary>
	/// A level ended as GameplayScene.gotoScore hands it on, for the rules' cases the bot does not reach;
	/// waits for the score screen.
	/// </summary>
	protected static void HandOn(GameplayModule module, int level, float time, int reached, bool won)
	{
		GameLevelConfig config = new GameLevelConfig();
		config.levelNumber = level;
		config.okgoodperfect = module is GameplayModuleEndless ? new[] { 40, 50, 60 } : new[] { 40, 25, 15 };
		config.module = module;
		module.levelConfig = config;
		module.timeElapsed = time;
		module.nextNumber = reached + 1;
		module.won = won;
		controller.levelConfig = config;
		controller.userProfile.data.lastLevelPlayed = level;
		Globals.Instance.scenesSwitcher.CreateScoreFromModule(module, .2f);
		WaitForScore(1);
	}

	public void Dispose()
	{
		Application.logMessageReceived -= OnLog;
		Host.Reset();
		try {
			Directory.Delete(dataDir, true);
		} catch (IOException) {
		}
	}
}
