// Stand-in for the Unity engine's Application: where the data is (persistentDataPath from the environment
// variable GAME_DATA_DIR, else ~/.local/share/NumbersGame; streamingAssetsPath under
// Host.dataRoot), OpenURL (logged and kept in openedURLs), Quit (sets Host.quitRequested) and
// LoadLevelAdditiveAsync (adds Scenes/<name>.json to the scene a frame later).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{

	public class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;

		public static int targetFrameRate { get; set; } = -1;

		// The URLs that OpenURL was given, in order.
		public static readonly List<string> openedURLs = new List<string>();

		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir))
					dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "NumbersGame");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}
		public static string streamingAssetsPath => Path.Combine(Host.dataRoot, "StreamingAssets");

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			PlayerPrefs.Save();
			Host.quitRequested = true;
		}

		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL " + url);
			openedURLs.Add(url);
		}

		static readonly List<(string name, AsyncOperation op, int frame)> pendingLoads = new List<(string, AsyncOperation, int)>();

		public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
		{
			var op = new AsyncOperation();
			pendingLoads.Add((levelName, op, Time.frameCount + 1));
			return op;
		}


		internal static void RunPendingLoads()
		{
			foreach (var p in pendingLoads.ToArray())
			{
				if (p.frame > Time.frameCount) continue;
				pendingLoads.Remove(p);
				Layout.LoadScene(p.name);
				p.op.Finish();
			}
		}

		internal static void RaiseLog(string text, LogType type)
		{
			logMessageReceived?.Invoke(text, "", type);
		}

		internal static void Reset()
		{
			openedURLs.Clear();
			pendingLoads.Clear();
			targetFrameRate = -1;
		}
	}
}
