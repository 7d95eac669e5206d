using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine
{
	public sealed class Resources
	{
		public static Object Load(string path) => default;
		public static Object Load(string path, Type systemTypeInstance) => default;
		public static T Load<T>(string path) => default;
		public static AsyncOperation UnloadUnusedAssets() => default;
	}
}
