using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine
{
	public class Application
	{
		public static int targetFrameRate { get; set; }
		public static string persistentDataPath { get; set; }
		public static string streamingAssetsPath { get; set; }
		public static void Quit() { }
		public static void OpenURL(string url) { }
		public static AsyncOperation LoadLevelAdditiveAsync(string levelName) => default;
	}
}
