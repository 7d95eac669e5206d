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
