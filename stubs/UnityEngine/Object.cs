using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine
{
	public class Object
	{
		public string name { get; set; }
		public static implicit operator bool(Object exists) => default;
		public static bool operator ==(Object x, Object y) => default;
		public static bool operator !=(Object x, Object y) => default;
		public static void Destroy(Object obj) { }
		public static void DestroyImmediate(Object obj) { }
		public static void DontDestroyOnLoad(Object target) { }
		public static Object Instantiate(Object original) => default;
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => default;
		public static T Instantiate<T>(T original) => default;
		public static Object FindObjectOfType(Type type) => default;
		public static T FindObjectOfType<T>() => default;
	}
}
