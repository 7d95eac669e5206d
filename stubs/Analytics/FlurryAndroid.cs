using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Analytics
{
	public static class FlurryAndroid
	{
		public static void SetLogEnabled(bool enabled) { }
	}
}
