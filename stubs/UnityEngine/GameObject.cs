using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine
{
	public sealed class GameObject : UnityEngine.Object
	{
		public GameObject() { }
		public GameObject(string name) { }
		public Transform transform { get; set; }
		public GameObject gameObject { get; set; }
		public bool activeSelf { get; set; }
		public void SetActive(bool value) { }
		public T GetComponent<T>() => default;
		public T[] GetComponentsInChildren<T>() => default;
		public T AddComponent<T>() => default;
		public Component AddComponent(Type componentType) => default;
		public static GameObject Find(string name) => default;
	}
}
