using UnityEngine;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A string-keyed dictionary whose entries live in a serializable list that the subclass keeps
	/// (KeyValuePairs); reading goes through that list, writing through SetKeyValuePair.
	/// </summary>
	public abstract class UnityDictionary<V>
	{
		protected abstract List<UnityKeyValuePair<string, V>> KeyValuePairs { get; set; }

		protected abstract void SetKeyValuePair(string k, V v);

		/// <summary>
		/// An absent key reads as default(V).
		/// </summary>
		public V this[string key] {
			get {
				UnityKeyValuePair<string, V> pair = KeyValuePairs.Find(x => x.Key == key);
				return pair == null ? default(V) : pair.Value;
			}
			set {
				SetKeyValuePair(key, value);
			}
		}

		public int Count {
			get {
				return KeyValuePairs.Count;
			}
		}
	}

	/// <summary>
	/// Container for serialization!
	/// </summary>
	public class UnityKeyValuePair<K,V>
	{
		/// <summary>
		/// Both parts start as default(K) and default(V).
		/// </summary>
		public UnityKeyValuePair()
		{
			Key = default(K);
			Value = default(V);
		}
		
		public UnityKeyValuePair(K key, V value)
		{
			Key = key;
			Value = value;
		}
		
		public virtual K Key { get; set; }
		
		public virtual V Value { get; set; }
	}
	
	/// <summary>
	/// Container for serialization!
	/// </summary>
	public class UnityNameValuePair<V> : UnityKeyValuePair<string, V>
	{
		public UnityNameValuePair()
		{
		}
		
		public UnityNameValuePair (string key, V value)
			: base (key, value)
		{
		}

		// required for Unity serialization (does not work in inherited class)
		public string name;

		/// <summary>
		/// Key is kept in name, so the base auto-property's storage stays unused and the key
		/// survives serialization.
		/// </summary>
		public override string Key {
			get {
				return name;
			}
			set {
				name = value;
			}
		}
	}
}
