/*
 * Checks that SerializableDictionary rebuilds itself from its private key and value lists after
 * deserialization and rejects lists of unequal length. It also checks that ObjectDictionary
 * replaces an existing key in place and removes a key when it is set to null.
 */
using System;
using UnityEngine;
using Xunit;

public class DictionaryTests
{
	[Fact]
	public void SerializableDictionaryRoundTripsThroughItsLists()
	{
		SerializableDictionary<string, int> saved = new SerializableDictionary<string, int>();
		saved["one"] = 1;
		saved["two"] = 2;
		// Fills the private keys and values lists from the dictionary's contents.
		saved.OnBeforeSerialize();

		// The engine copies the serialized lists into a new object, then calls back.
		SerializableDictionary<string, int> loaded = new SerializableDictionary<string, int>();
		foreach (string field in new[] { "keys", "values" }) {
			// Copies the private lists by reflection, as the engine would, before
			// OnAfterDeserialize rebuilds the entries.
			var info = typeof(SerializableDictionary<string, int>).GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			info.SetValue(loaded, info.GetValue(saved));
		}
		loaded.OnAfterDeserialize();
		Assert.Equal(2, loaded.Count);
		Assert.Equal(2, loaded["two"]);
	}

	[Fact]
	public void SerializableDictionaryRefusesUnevenLists()
	{
		SerializableDictionary<string, int> dictionary = new SerializableDictionary<string, int>();
		dictionary["one"] = 1;
		dictionary.OnBeforeSerialize();
		var values = (System.Collections.Generic.List<int>)typeof(SerializableDictionary<string, int>).GetField("values", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(dictionary);
		values.Add(5);
		// One key but two values: Assert.Throws requires exactly Exception, not a subtype.
		Assert.Throws<Exception>(() => dictionary.OnAfterDeserialize());
	}

	[Fact]
	public void ObjectDictionaryAddsReplacesInPlaceAndRemovesOnNull()
	{
		ObjectDictionary dictionary = new ObjectDictionary();
		dictionary.values = new System.Collections.Generic.List<ObjectKvp>();
		Material first = new Material();
		Material second = new Material();
		dictionary["a"] = first;
		dictionary["b"] = second;
		dictionary["a"] = second;
		Assert.Same(second, dictionary["a"]);
		// Setting "a" again keeps it at index 0 rather than appending a new pair.
		Assert.Equal("a", dictionary.values[0].Key);

		dictionary["b"] = null;
		// Setting an existing key to null removes it, leaving only "a".
		Assert.Equal(1, dictionary.Count);
		Assert.Null(dictionary["b"]);
		// An absent key set to null is still added.
		dictionary["c"] = null;
		Assert.Equal(2, dictionary.Count);
	}
}
