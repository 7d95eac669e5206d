/*
 * Dictionary that Unity can serialize: before serialization it copies its entries into the
 * parallel keys and values lists, and after deserialization it rebuilds itself from them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver
{
	
	[SerializeField]
	List<TKey> keys = new List<TKey>();
	
	[SerializeField]
	List<TValue> values = new List<TValue>();
	
	public void OnBeforeSerialize ()
	{
		keys.Clear();
		values.Clear();
		foreach(var item in this) {
			keys.Add(item.Key);
			values.Add(item.Value);
		}
	}
	
	public void OnAfterDeserialize() {
		this.Clear();
		
		// Lists of unequal length mean that one of the types did not serialize, so the method
		// throws rather than pair the entries wrongly.
		if(keys.Count != values.Count)
			throw new Exception(string.Format("there are {0} keys and {1} values after deserialization. Make sure that both key and value types are serializable.", keys.Count, values.Count));
		
		// Add throws if a key appears twice in the list.
		for(int i = 0; i < keys.Count; i++)
			this.Add(keys[i], values[i]);
	}
	
}
