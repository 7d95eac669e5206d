// Stand-in for the Parse SDK's ParseObject: a row of the game's server, kept in the in-memory store
// (ParseClient). SaveAsync stores a copy of its fields; queries give back fresh copies, as a fetch does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using UnityEngine;

namespace Parse
{
	public class ParseObject
	{
		internal Dictionary<string, object> fields = new Dictionary<string, object>();

		public ParseObject(string className)
		{
			if (string.IsNullOrEmpty(className))
			{
				throw new ArgumentException("A ParseObject needs a class name.", "className");
			}
			ClassName = className;
		}

		public string ClassName { get; private set; }

		/// <summary>Null until the object is first saved.</summary>
		public string ObjectId { get; internal set; }

		public object this[string key]
		{
			get
			{
				object value;
				if (!fields.TryGetValue(key, out value))
				{
					throw new KeyNotFoundException("Key " + key + " not found in " + ClassName + ".");
				}
				return value;
			}
			set { fields[key] = value; }
		}

		public bool ContainsKey(string key)
		{
			return fields.ContainsKey(key);
		}

		/// <summary>The value under key as T; numbers and other IConvertible values are converted.
		/// KeyNotFoundException when the key is missing, InvalidCastException when it cannot be converted.</summary>
		public T Get<T>(string key)
		{
			object value = this[key];
			if (value is T typed)
			{
				return typed;
			}
			if (value == null && default(T) == null)
			{
				return default(T);
			}
			Type target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
			if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
			{
				try
				{
					return (T)Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
				}
				catch (FormatException e)
				{
					throw new InvalidCastException("Key " + key + " holds " + value + ", not a " + target.Name + ".", e);
				}
				catch (OverflowException e)
				{
					throw new InvalidCastException("Key " + key + " holds " + value + ", out of range for " + target.Name + ".", e);
				}
			}
			throw new InvalidCastException("Key " + key + " holds a " + (value == null ? "null" : value.GetType().Name) + ", not a " + typeof(T).Name + ".");
		}

		/// <summary>Stores a copy of the fields under the object's class (giving it an ObjectId the first time).</summary>
		public Task SaveAsync()
		{
			ParseClient.save(this);
			Debug.Log("Parse: saved " + ClassName + " " + ObjectId);
			return Task.CompletedTask;
		}

		public static ParseQuery<ParseObject> GetQuery(string className)
		{
			return new ParseQuery<ParseObject>(className);
		}

		public override string ToString()
		{
			return ClassName + " " + (ObjectId ?? "(new)");
		}
	}
}
