using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Parse
{
	public class ParseQuery<T>
	{
		public ParseQuery(string className) { }
		public ParseQuery<T> WhereContainedIn<TIn>(string key, IEnumerable<TIn> values) => default;
		public ParseQuery<T> WhereEqualTo(string key, object value) => default;
		public ParseQuery<T> OrderByDescending(string key) => default;
		public Task<IEnumerable<T>> FindAsync() => default;
	}
}
