using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine
{
	public class Component : UnityEngine.Object
	{
		public Transform transform { get; set; }
		public GameObject gameObject { get; set; }
		public T GetComponent<T>() => default;
		public T GetComponentInChildren<T>() => default;
		public T[] GetComponentsInChildren<T>() => default;
	}
}
