/*
 * Object-valued UnityDictionary whose entries are stored in a serialized public list of ObjectKvp.
 * ObjectKvp keeps its key in the base class's name field and its value in its own serialized
 * field. The dictionary converts that list to and from the base pair type and updates it by key.
 */
using System;
using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// Container for serialization!
/// </summary>
[Serializable]
public sealed class ObjectKvp : UnityNameValuePair<UnityEngine.Object>
{
	[SerializeField]
	public UnityEngine.Object value;

	public ObjectKvp (string key, UnityEngine.Object value)
		: base (key, value)
	{
	}

	/// <summary>
	/// Overrides the base storage so the value lives in the serialized field above.
	/// </summary>
	public override UnityEngine.Object Value {
		get {
			return value;
		}
		set {
			this.value = value;
		}
	}
}

/// <summary>
/// Object dictionary.
/// </summary>
[Serializable]
public class ObjectDictionary : UnityDictionary<UnityEngine.Object>
{
	public List<ObjectKvp> values;

	/// <summary>
	/// Each read returns a new list, so changes made to it do not reach values.
	/// </summary>
	protected override List<UnityEngine.UnityKeyValuePair<string, UnityEngine.Object>> KeyValuePairs {
		get {
			return values.ConvertAll<UnityEngine.UnityKeyValuePair<string, UnityEngine.Object>> (delegate (ObjectKvp x) {
				return x;
			});
		}
		set {
			// Assigning null resets the store to an empty list.
			if (value == null){
				values = new List<ObjectKvp>();
				return;
			}

			values = value.ConvertAll<ObjectKvp> (delegate(UnityEngine.UnityKeyValuePair<string, UnityEngine.Object> x) {
				return new ObjectKvp (x.Key, x.Value);
			});
		}
	}

	protected override void SetKeyValuePair (string k, UnityEngine.Object v)
	{
		// Linear search that returns the first entry with this key, or -1.
		int index = values.FindIndex (delegate (ObjectKvp x) {
			return x.Key == k;
		});

		if (index != -1) {
			// Assigning null to an existing key removes that entry.
			if (v == null) {
				values.RemoveAt (index);
				return;
			}
			// The entry is replaced with a new pair object rather than changed in place.
			values [index] = new ObjectKvp (k, v);
		} else {
			// An absent key is appended even when v is null.
			values.Add (new ObjectKvp (k, v));
		}
	}
}
