using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// The start: the few lines that do the engine's part of starting the game. It loads the first
// scene, runs frames at 30 a second of game time and reads commands (see README.md), one a line,
// from the script file given, else from standard input.
static class Program
{
	static int Main(string[] args)
	{
		TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		Host.LoadScene("Main");
		Host.Step();
		string line;
		while (!Host.quitRequested && (line = input.ReadLine()) != null) {
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#"))
				continue;
			Console.WriteLine("> " + line.Trim());
			try {
				Run(words, line.Trim().Substring(words[0].Length).Trim());
			} catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException) {
				Console.WriteLine("? " + e.Message);
			}
		}
		return 0;
	}

	/// <summary>
	/// A command; an object path is the rest of the line, as names may hold spaces.
	/// </summary>
	static void Run(string[] words, string path)
	{
		switch (words[0]) {
			case "wait":
				Frames(Number(words[1]));
				break;
			case "click":
				Click(Find(path));
				break;
			case "tap":
				float x, y;
				Vector2 point = words.Length == 3 && TryNumber(words[1], out x) && TryNumber(words[2], out y) ? new Vector2(x, y) : ScreenPoint(Find(path));
				Host.SetPointer(point, true);
				Frames(0);
				Host.SetPointer(point, false);
				Frames(0);
				break;
			case "drag":
				Vector2 from = new Vector2(Number(words[1]), Number(words[2]));
				Vector2 by = new Vector2(Number(words[3]), Number(words[4]));
				Host.SetPointer(from, true);
				Frames(0);
				const int steps = 15;
				for (int i = 1; i <= steps; i++) {
					Host.SetPointer(from + by * ((float)i / steps), true);
					Frames(0);
				}
				Host.SetPointer(from + by, false);
				Frames(0);
				break;
			case "key":
				Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
				Frames(0);
				break;
			case "show":
				Show(Find(path).transform, "");
				break;
			default:
				Console.WriteLine("? unknown command " + words[0]);
				break;
		}
	}

	static float Number(string word)
	{
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	static bool TryNumber(string word, out float value)
	{
		return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
	}

	/// <summary>
	/// Runs the frames of that much game time, at least one; stops on Application.Quit.
	/// </summary>
	static void Frames(float seconds)
	{
		int frames = Math.Max(1, (int)Math.Round(seconds / Host.frameTime));
		for (int i = 0; i < frames && !Host.quitRequested; i++)
			Host.Step();
	}

	/// <summary>
	/// As GameObject.Find takes the path, else the object whose names from the root, joined with
	/// '/', are the path (a popup's name may itself hold a '/').
	/// </summary>
	static GameObject Find(string path)
	{
		GameObject found = GameObject.Find(path) ?? UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => FullPath(g.transform) == path);
		if (found == null)
			throw new ArgumentException("nothing at " + path);
		return found;
	}

	static string FullPath(Transform transform)
	{
		return transform.parent == null ? transform.name : FullPath(transform.parent) + "/" + transform.name;
	}

	/// <summary>
	/// A tap on a button: its onClick runs (or a toggle switches) when it can be pressed.
	/// </summary>
	static void Click(GameObject target)
	{
		Button button = target.GetComponent<Button>();
		Toggle toggle = target.GetComponent<Toggle>();
		if (button == null && toggle == null)
			throw new ArgumentException(target.name + " is not a button");
		Host.pointerOverUI = true;
		if (button != null)
			button.Press();
		else
			toggle.Press();
		Frames(0);
		Host.pointerOverUI = false;
	}

	/// <summary>
	/// Where the object is on screen, seen by the camera of highest depth that draws its layer.
	/// </summary>
	static Vector2 ScreenPoint(GameObject target)
	{
		Camera camera = Camera.allCameras.Where(c => (c.cullingMask & (1 << target.layer)) != 0).OrderByDescending(c => c.depth).FirstOrDefault();
		if (camera == null)
			throw new ArgumentException("no camera sees " + target.name);
		Vector3 point = camera.WorldToScreenPoint(target.transform.position);
		return new Vector2(point.x, point.y);
	}

	static void Show(Transform transform, string indent)
	{
		GameObject obj = transform.gameObject;
		string components = string.Join(", ", obj.GetComponents<Component>().Where(c => !(c is Transform)).Select(c => c.GetType().Name));
		string text = "";
		Text uiText = obj.GetComponent<Text>();
		TextMesh textMesh = obj.GetComponent<TextMesh>();
		CanvasGroup group = obj.GetComponent<CanvasGroup>();
		if (group != null)
			text = " alpha " + group.alpha.ToString(CultureInfo.InvariantCulture);
		if (uiText != null)
			text = " \"" + uiText.text + "\"";
		else if (textMesh != null)
			text = " \"" + textMesh.text + "\"";
		Console.WriteLine(indent + obj.name + (obj.activeSelf ? "" : " (inactive)") + " [" + components + "]" + text + " at " + transform.position);
		foreach (Transform child in transform)
			Show(child, indent + "  ");
	}
}
