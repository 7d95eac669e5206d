// Stand-in for the Flurry Analytics plug-in for Unity (Analytics.Flurry, Analytics.FlurryAndroid): keeps
// the user id and every event with its parameters, readable by tests, and logs each (and the session's
// start) with Debug.Log while FlurryAndroid.SetLogEnabled(true) is on.
using System.Collections.Generic;
using UnityEngine;

namespace Analytics
{
	public static class FlurryAndroid
	{
		public static bool LogEnabled { get; private set; }

		public static void SetLogEnabled(bool enabled)
		{
			LogEnabled = enabled;
		}
	}

	public class Flurry : MonoSingleton<Flurry>
	{
		public class Event
		{
			public string name;
			/// <summary>A copy of the parameters the event was logged with; empty when it had none.</summary>
			public Dictionary<string, string> parameters;
		}

		public string userId { get; private set; }
		public readonly List<Event> events = new List<Event>();

		public void StartSession(string apiKeyIOS, string apiKeyAndroid)
		{
			log("session started with key " + apiKeyAndroid);
		}

		public void LogUserID(string userId)
		{
			this.userId = userId;
			log("user id " + userId);
		}

		public void LogEvent(string eventName)
		{
			LogEvent(eventName, null);
		}

		public void LogEvent(string eventName, Dictionary<string, string> parameters)
		{
			Event logged = new Event {
				name = eventName,
				parameters = parameters != null ? new Dictionary<string, string>(parameters) : new Dictionary<string, string>(),
			};
			events.Add(logged);
			List<string> pairs = new List<string>();
			foreach (KeyValuePair<string, string> pair in logged.parameters)
			{
				pairs.Add(pair.Key + "=" + pair.Value);
			}
			log("event " + eventName + (pairs.Count > 0 ? " {" + string.Join(", ", pairs) + "}" : ""));
		}

		static void log(string message)
		{
			if (FlurryAndroid.LogEnabled)
			{
				Debug.Log("Flurry: " + message);
			}
		}
	}
}
