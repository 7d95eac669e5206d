using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine
{
	public class Time
	{
		public static float time { get; set; }
		public static float deltaTime { get; set; }
	}
}
