using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Parse
{
	public class ParseObject
	{
		public ParseObject(string className) { }
		public object this[string key] { get => default; set { } }
		public bool ContainsKey(string key) => default;
		public T Get<T>(string key) => default;
		public Task SaveAsync() => default;
		public static ParseQuery<ParseObject> GetQuery(string className) => default;
	}
}
