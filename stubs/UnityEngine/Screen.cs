using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine
{
	public sealed class Screen
	{
		public static int width { get; set; }
		public static int height { get; set; }
	}
}
