using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine
{
	public class Transform : UnityEngine.Component, System.Collections.IEnumerable
	{
		public Vector3 position { get; set; }
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; }
		public Vector3 localScale { get; set; }
		public Vector3 forward { get; set; }
		public Transform parent { get; set; }
		public void SetParent(Transform parent) { }
		public Transform Find(string name) => default;
		public Transform FindChild(string name) => default;
		public Vector3 TransformPoint(Vector3 position) => default;
		public void Rotate(Vector3 eulerAngles) { }
		public IEnumerator GetEnumerator() => default;
	}
}
