using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Facebook.Unity
{
	internal static class Utilities
	{
		public static int TotalSeconds(DateTime dateTime) => default;
	}
}
