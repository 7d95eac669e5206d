using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine
{
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;
		public Quaternion(float x, float y, float z, float w) { }
		public static Quaternion identity { get; set; }
		public Vector3 eulerAngles { get; set; }
		public static Quaternion Euler(Vector3 euler) => default;
		public static Quaternion Euler(float x, float y, float z) => default;
		public static Quaternion AngleAxis(float angle, Vector3 axis) => default;
		public static Vector3 operator *(Quaternion rotation, Vector3 point) => default;
	}
}
