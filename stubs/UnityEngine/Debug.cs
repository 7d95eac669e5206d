// Stand-in for the Unity engine's Debug: each log call is one line on standard output (warnings and errors
// marked), and is passed to Application.logMessageReceived.
using System;

namespace UnityEngine
{
	public class Debug
	{
		static readonly object gate = new object();

		public static void Log(object message) => Write(LogType.Log, message);
		public static void LogWarning(object message) => Write(LogType.Warning, message);
		public static void LogError(object message) => Write(LogType.Error, message);

		static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			string prefix = type == LogType.Log ? "" : type == LogType.Warning ? "Warning: " : "Error: ";
			lock (gate) Console.Out.WriteLine(prefix + text);
			Application.RaiseLog(text, type);
		}
	}

	public enum LogType { Error = 0, Warning = 2, Log = 3 }
}
