using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine
{
	public class Input
	{
		public static bool GetKeyDown(KeyCode key) => default;
		public static bool GetMouseButton(int button) => default;
		public static bool GetMouseButtonDown(int button) => default;
		public static bool GetMouseButtonUp(int button) => default;
		public static Vector3 mousePosition { get; set; }
		public static Compass compass { get; set; }
		public static bool simulateMouseWithTouches { get; set; }
	}
}
