using UnityEngine;

namespace UnityEngine
{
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
