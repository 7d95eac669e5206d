// Stand-in for the Parse server: the in-memory store behind ParseObject.SaveAsync and ParseQuery, one
// list of rows per class name, each row a copy of the saved object's fields under its ObjectId.
// ParseClient.ResetStore() empties it and ParseClient.offline makes queries fail as with no network (for tests).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Parse
{
	public static class ParseClient
	{
		class Row
		{
			public string id;
			public Dictionary<string, object> fields;
		}

		const string idCharacters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

		static readonly object gate = new object();
		static readonly Dictionary<string, List<Row>> classes = new Dictionary<string, List<Row>>();

		/// <summary>While set, queries fail as when the server cannot be reached.</summary>
		public static bool offline;

		/// <summary>Forgets every saved row, signs the current user out and goes back online.</summary>
		public static void ResetStore()
		{
			lock (gate)
			{
				classes.Clear();
			}
			offline = false;
			ParseUser.CurrentUser = null;
		}

		internal static void save(ParseObject obj)
		{
			lock (gate)
			{
				List<Row> rows;
				if (!classes.TryGetValue(obj.ClassName, out rows))
				{
					rows = new List<Row>();
					classes[obj.ClassName] = rows;
				}
				Row row = obj.ObjectId == null ? null : rows.FirstOrDefault(r => r.id == obj.ObjectId);
				if (row == null)
				{
					if (obj.ObjectId == null)
					{
						obj.ObjectId = newId(rows);
					}
					row = new Row { id = obj.ObjectId };
					rows.Add(row);
				}
				row.fields = new Dictionary<string, object>(obj.fields);
			}
		}

		/// <summary>Fresh copies of the rows of a class, in the order they were first saved.</summary>
		internal static List<ParseObject> rows(string className)
		{
			lock (gate)
			{
				List<Row> rows;
				if (!classes.TryGetValue(className, out rows))
				{
					return new List<ParseObject>();
				}
				return rows.Select(row => {
					ParseObject obj = className == ParseUser.UserClassName ? new ParseUser() : new ParseObject(className);
					obj.ObjectId = row.id;
					obj.fields = new Dictionary<string, object>(row.fields);
					return obj;
				}).ToList();
			}
		}

		static string newId(List<Row> rows)
		{
			string id;
			do
			{
				char[] chars = new char[10];
				for (int i = 0; i < chars.Length; i++)
				{
					chars[i] = idCharacters[System.Random.Shared.Next(idCharacters.Length)];
				}
				id = new string(chars);
			}
			while (rows.Any(r => r.id == id));
			return id;
		}

		static bool isNumber(object value)
		{
			return value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint
				|| value is long || value is ulong || value is float || value is double || value is decimal;
		}

		/// <summary>Equality as the server sees it: numbers by value whatever their C# type.</summary>
		internal static bool sameValue(object a, object b)
		{
			if (isNumber(a) && isNumber(b))
			{
				return Convert.ToDouble(a) == Convert.ToDouble(b);
			}
			return Equals(a, b);
		}

		/// <summary>Orders numbers by value, strings ordinally, other comparable values by their own order; null lowest.</summary>
		internal static readonly IComparer<object> valueComparer = Comparer<object>.Create((a, b) => {
			if (a == null || b == null)
			{
				return (a == null ? 0 : 1) - (b == null ? 0 : 1);
			}
			if (isNumber(a) && isNumber(b))
			{
				return Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
			}
			if (a is string sa && b is string sb)
			{
				return string.CompareOrdinal(sa, sb);
			}
			if (a.GetType() == b.GetType() && a is IComparable ca)
			{
				return ca.CompareTo(b);
			}
			return string.CompareOrdinal(a.GetType().Name, b.GetType().Name);
		});
	}
}
