using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x;
		public float y;
		public float z;
		public Vector3(float x, float y, float z) { }
		public Vector3(float x, float y) { }
		public static Vector3 zero { get; set; }
		public static Vector3 one { get; set; }
		public static Vector3 up { get; set; }
		public static Vector3 back { get; set; }
		public static Vector3 left { get; set; }
		public static Vector3 right { get; set; }
		public float magnitude { get; set; }
		public static Vector3 Cross(Vector3 lhs, Vector3 rhs) => default;
		public static Vector3 operator +(Vector3 a, Vector3 b) => default;
		public static Vector3 operator -(Vector3 a, Vector3 b) => default;
		public static Vector3 operator *(Vector3 a, float d) => default;
		public static Vector3 operator *(float d, Vector3 a) => default;
		public static Vector3 operator /(Vector3 a, float d) => default;
		public static bool operator ==(Vector3 lhs, Vector3 rhs) => default;
		public static bool operator !=(Vector3 lhs, Vector3 rhs) => default;
	}
}
