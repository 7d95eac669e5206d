using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine
{
	public class AndroidJavaObject : System.IDisposable
	{
		public void Call(string methodName, params object[] args) { }
		public void Dispose() { }
	}
}
