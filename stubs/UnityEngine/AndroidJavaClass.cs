using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine
{
	public class AndroidJavaClass : UnityEngine.AndroidJavaObject
	{
		public AndroidJavaClass(string className) { }
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) => default;
		public FieldType GetStatic<FieldType>(string fieldName) => default;
	}
}
