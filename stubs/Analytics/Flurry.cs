using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Analytics
{
	public class Flurry : Analytics.MonoSingleton<Analytics.Flurry>
	{
		public void StartSession(string apiKeyIOS, string apiKeyAndroid) { }
		public void LogUserID(string userId) { }
		public void LogEvent(string eventName) { }
		public void LogEvent(string eventName, Dictionary<string, string> parameters) { }
	}
}
