/*
 * Starts the game in the test host and checks its first seconds. These cover the controllers and
 * the logo, the config copied to the save folder and taken from there, the profile's version hash,
 * the map music, camera scaling and Escape.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void StartFindsTheControllersLoadsTheSettingsAndShowsTheLogo()
	{
		// Only a tenth of a second is run, so the logo is checked as it appears; after two more
		// seconds its canvas is fully opaque.
		StartGame(0.1f);
		Assert.NotNull(Find("ScenesSwitcher/LOGO"));
		Assert.NotNull(Globals.Instance.fbController);
		Assert.NotNull(Globals.Instance.parseController);
		Assert.NotNull(Globals.Instance.audio);
		Assert.Contains("FB: initialized", log);
		Host.Run(2);
		Assert.Equal(1f, Find("ScenesSwitcher/LOGO/Canvas").GetComponent<CanvasGroup>().alpha);

		// The bundled config is copied to the save folder and its settings taken.
		Assert.True(File.Exists(Path.Combine(dataDir, "config.json")));
		SettingsProfile settings = Globals.Instance.gameController.settingsProfile;
		Assert.Equal(3, settings.timeBoostsInPack);
		Assert.Equal(10, settings.rateInterval);
		// At start, the profile is stamped with this build's hash.
		Assert.Equal(Versions.GitHash, Globals.Instance.gameController.userProfile.data.lastVersionHash);

		// The Play button's colour keeps moving.
		UnityEngine.UI.Image play = Find("ScenesSwitcher/LOGO/Canvas/Play").GetComponent<UnityEngine.UI.Image>();
		Color before = play.color;
		Host.Run(1.5f);
		Assert.NotEqual(before, play.color);
	}

	[Fact]
	public void TheMapMusicPlaysFromTheStart()
	{
		StartGame();
		Assert.True(Globals.Instance.audio.musicLegend.source.isPlaying);
	}

	[Fact]
	public void SavedConfigAndProfileAreTheOnesTakenAtTheNextStart()
	{
		string config = File.ReadAllText(Path.Combine(Host.dataRoot, "StreamingAssets", "config.json"));
		Directory.CreateDirectory(dataDir);
		// The saved copy is edited to allow 7 lives; the start takes that copy over the bundled
		// one.
		File.WriteAllText(Path.Combine(dataDir, "config.json"), config.Replace("\"maximumLives\": 5", "\"maximumLives\": 7"));
		StartGame();
		Assert.Equal(7, Globals.Instance.gameController.settingsProfile.maximumLives);

		// A profile saved by another build gets this build's hash, and its rating is asked again.
		UserProfile profile = Globals.Instance.gameController.userProfile;
		// A hash that differs from this build's makes the next start clear the rated flag.
		profile.data.lastVersionHash = "older";
		profile.data.rated = true;
		profile.Save();
		Restart();
		StartGame();
		profile = Globals.Instance.gameController.userProfile;
		Assert.Equal(Versions.GitHash, profile.data.lastVersionHash);
		Assert.False(profile.data.rated);
	}

	[Fact]
	public void PlayFadesTheLogoOutAndOpensTheMap()
	{
		StartGame();
		Click("ScenesSwitcher/LOGO/Canvas/Play");
		Host.Run(0.2f);
		Assert.True(Find("ScenesSwitcher/LOGO/Canvas/Effect").transform.childCount > 0);
		Host.Run(3);
		Assert.Null(Find("ScenesSwitcher/LOGO"));
		Assert.Same(Globals.Instance.scenesSwitcher.legendScene, Globals.Instance.scenesSwitcher.currentScene);
	}

	[Fact]
	public void ACameraScaleGoesFromItsSizeToItsTargetWithoutAJump()
	{
		StartGame();
		NNCamera camera = Globals.Instance.cameras.gameplayCamera;
		camera.scaleFactor = 0.8f;
		float from = camera.currentCamera.orthographicSize;
		// The target is half the default size. After one frame the size already lies between the
		// target and the starting size, with no jump past either.
		camera.scaleTo(2, 0, 1);
		Host.Step();
		Assert.InRange(camera.currentCamera.orthographicSize, camera.defaultSize / 2, from);
		Host.Run(1.5f);
		Assert.Equal(camera.defaultSize / 2, camera.currentCamera.orthographicSize, 2);
	}

	[Fact]
	public void EscapeQuits()
	{
		StartGame();
		Host.PressKey(KeyCode.Escape);
		// The key press is only seen on the next frame.
		Host.Step();
		Assert.True(Host.quitRequested);
	}
}
