using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine
{
	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;
		public Color(float r, float g, float b, float a) { }
		public Color(float r, float g, float b) { }
		public static Color white { get; set; }
		public static Color black { get; set; }
		public static Color red { get; set; }
		public static Color clear { get; set; }
		public static Color operator +(Color a, Color b) => default;
		public static Color operator -(Color a, Color b) => default;
		public static Color operator *(Color a, float b) => default;
		public static Color operator /(Color a, float b) => default;
		public static bool operator ==(Color lhs, Color rhs) => default;
		public static bool operator !=(Color lhs, Color rhs) => default;
	}
}
