using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine
{
	public sealed class Random
	{
		public static float Range(float min, float max) => default;
		public static int Range(int min, int max) => default;
	}
}
