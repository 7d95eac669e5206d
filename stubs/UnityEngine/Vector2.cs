using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;
		public Vector2(float x, float y) { }
		public static Vector2 zero { get; set; }
		public static Vector2 one { get; set; }
		public static Vector2 up { get; set; }
		public static Vector2 down { get; set; }
		public static Vector2 left { get; set; }
		public Vector2 normalized => default;
		public float magnitude { get; set; }
		public float sqrMagnitude { get; set; }
		public static float Dot(Vector2 lhs, Vector2 rhs) => default;
		public static Vector2 operator +(Vector2 a, Vector2 b) => default;
		public static Vector2 operator -(Vector2 a, Vector2 b) => default;
		public static Vector2 operator -(Vector2 a) => default;
		public static Vector2 operator *(Vector2 a, float d) => default;
		public static Vector2 operator /(Vector2 a, float d) => default;
		public static bool operator ==(Vector2 lhs, Vector2 rhs) => default;
		public static bool operator !=(Vector2 lhs, Vector2 rhs) => default;
		public static implicit operator Vector2(Vector3 v) => default;
		public static implicit operator Vector3(Vector2 v) => default;
	}
}
