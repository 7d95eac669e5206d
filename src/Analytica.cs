/*
 * Forwards analytics events to Flurry and echoes each to the Unity console, first reporting the
 * profile's user id whenever one is set; parameter dictionaries are sent along and also logged as
 * two newline-joined columns.
 */
using UnityEngine;
using Analytics;
using System.Collections.Generic;

public class Analytica : MonoBehaviour {

	public static void logEvent(string eventId, Dictionary<string,string> parameters = null)
	{
		{
			Debug.Log("<color=yellow> Analytics (Flurry): " + "[" + eventId + "] </color> : " + (parameters == null ? "" : "with parameters "));
			string userId = Globals.Instance.gameController.userProfile.data.userId;
			if (userId != null) {
				Flurry.Instance.LogUserID(userId);
			}

			if (parameters != null) {
				Flurry.Instance.LogEvent(eventId, parameters);
				
				string keys = string.Empty;
				string values = string.Empty;
				ToKeyValue(parameters, out keys, out values);

				Debug.Log("<color=yellow>" + keys + " = " + values + "</color>");
			}
			else {
				Flurry.Instance.LogEvent(eventId);
			}
		}
	}

	private static void ToKeyValue(Dictionary<string, string> dictionary, out string keys, out string values)
	{
		keys = string.Empty;
		values = string.Empty;
		int n = 0;
		
		foreach (var item in dictionary) {
			// A newline goes before every entry but the first, so {a:1, b:2} gives keys "a\nb" and
			// values "1\n2".
			if (n > 0) {
				keys += "\n";
				values += "\n";
			}

			keys += item.Key;
			values += item.Value;
			n++;
		}
	}


}
