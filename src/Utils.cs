using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public static class Utils
{
	public static bool isTouchingUI { get; set; }
	public static float randomSpread(float spread) => default;
	public static string FloatToTime(float seconds, string format) => default;
	public static bool IsPointerOverUIObject() => default;
	public static string LoadTextFromStreamingAssets(string path) => default;
	public static void PrintPixelScale() { }
	public static string RemoveOnlyQuotesFromString(string str) => default;
	public static string RemoveSymbolsFromString(string str) => default;
}
