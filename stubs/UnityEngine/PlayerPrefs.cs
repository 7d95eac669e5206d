using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine
{
	public class PlayerPrefs
	{
		public static float GetFloat(string key, float defaultValue) => default;
		public static int GetInt(string key, int defaultValue) => default;
		public static string GetString(string key, string defaultValue) => default;
		public static void SetFloat(string key, float value) { }
		public static void SetInt(string key, int value) { }
		public static void SetString(string key, string value) { }
		public static void Save() { }
	}
}
