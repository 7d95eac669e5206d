using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine
{
	public struct Mathf
	{
		public const float PI = (float)System.Math.PI;
		public static float Sin(float f) => default;
		public static float Cos(float f) => default;
		public static float Acos(float f) => default;
		public static float Exp(float power) => default;
		public static float Floor(float f) => default;
		public static float Sign(float f) => default;
		public static float Abs(float f) => default;
		public static float Min(float a, float b) => default;
		public static float Max(float a, float b) => default;
		public static int Max(int a, int b) => default;
		public static float Clamp(float value, float min, float max) => default;
		public static float Clamp01(float value) => default;
	}
}
