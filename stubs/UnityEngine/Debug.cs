using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine
{
	public class Debug
	{
		public static void Log(object message) { }
		public static void LogError(object message) { }
	}
}
