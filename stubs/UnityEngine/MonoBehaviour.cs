using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine
{
	public class MonoBehaviour : UnityEngine.Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) => default;
		public Coroutine StartCoroutine(string methodName) => default;
		public Coroutine StartCoroutine(string methodName, object value) => default;
		public void StopCoroutine(string methodName) { }
		public void StopAllCoroutines() { }
		public void Invoke(string methodName, float time) { }
		public void CancelInvoke(string methodName) { }
	}
}
