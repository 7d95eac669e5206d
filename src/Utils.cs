using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Utils
{
	/// <summary>
	/// True while the pointer (mouse or touch) is over a UI object.
	/// </summary>
	public static bool isTouchingUI {
		get { return IsPointerOverUIObject(); }
	}

	public static bool IsPointerOverUIObject()
	{
		return EventSystem.current != null && EventSystem.current.IsPointerOverGameObject();
	}

	/// <summary>
	/// A random value from -spread to spread.
	/// </summary>
	public static float randomSpread(float spread)
	{
		return Random.Range(-spread, spread);
	}

	/// <summary>
	/// Seconds written with the format: "00.00" gives seconds and hundredths (05.50);
	/// "0:00.00" puts the whole minutes before the colon (1:15.25).
	/// </summary>
	public static string FloatToTime(float seconds, string format)
	{
		int colon = format.IndexOf(':');
		if (colon < 0)
			return seconds.ToString(format, CultureInfo.InvariantCulture);
		long hundredths = (long)System.Math.Round(seconds * 100.0);
		long minutes = hundredths / 6000;
		float rest = (hundredths - minutes * 6000) / 100f;
		return minutes.ToString(format.Substring(0, colon), CultureInfo.InvariantCulture) + ":" + rest.ToString(format.Substring(colon + 1), CultureInfo.InvariantCulture);
	}

	public static string LoadTextFromStreamingAssets(string path)
	{
		return File.ReadAllText(path);
	}

	public static void PrintPixelScale()
	{
		Debug.Log("Screen " + Screen.width + "x" + Screen.height + ", aspect " + ((float)Screen.height / Screen.width).ToString(CultureInfo.InvariantCulture));
	}

	/// <summary>
	/// A value as JSONObject prints it ("text", with its quotes) back to plain text.
	/// </summary>
	public static string RemoveOnlyQuotesFromString(string str)
	{
		return str.Replace("\"", string.Empty);
	}

	/// <summary>
	/// Like RemoveOnlyQuotesFromString, and drops the other marks JSON printing leaves around a
	/// value: backslashes, braces and brackets.
	/// </summary>
	public static string RemoveSymbolsFromString(string str)
	{
		return Regex.Replace(str, "[\"\\\\{}\\[\\]]", string.Empty);
	}
}
