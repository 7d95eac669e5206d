// Stand-in for the Parse SDK's ParseQuery<T> and its LINQ "where" (ParseQueryExtensions.Where): a query
// over the rows saved in the in-memory store (ParseClient). Each Where/OrderBy gives a new query, as in
// Parse. A row that lacks a key a constraint reads (or holds a value of another type) does not match.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseQuery<T> where T : ParseObject
	{
		readonly string className;
		readonly List<Func<T, bool>> constraints;
		readonly string descendingKey;

		public ParseQuery(string className)
		{
			if (string.IsNullOrEmpty(className))
			{
				throw new ArgumentException("A query needs a class name.", "className");
			}
			this.className = className;
			constraints = new List<Func<T, bool>>();
		}

		ParseQuery(ParseQuery<T> source, Func<T, bool> constraint, string descendingKey)
		{
			className = source.className;
			constraints = new List<Func<T, bool>>(source.constraints);
			if (constraint != null)
			{
				constraints.Add(constraint);
			}
			this.descendingKey = descendingKey;
		}

		public ParseQuery<T> WhereContainedIn<TIn>(string key, IEnumerable<TIn> values)
		{
			List<TIn> list = values != null ? values.ToList() : new List<TIn>();
			return new ParseQuery<T>(this, obj => obj.ContainsKey(key) && list.Any(v => ParseClient.sameValue(obj[key], v)), descendingKey);
		}

		public ParseQuery<T> WhereEqualTo(string key, object value)
		{
			return new ParseQuery<T>(this, obj => obj.ContainsKey(key) && ParseClient.sameValue(obj[key], value), descendingKey);
		}

		/// <summary>Sorts the results by key, highest first (rows without the key last); replaces an earlier order.</summary>
		public ParseQuery<T> OrderByDescending(string key)
		{
			return new ParseQuery<T>(this, null, key);
		}

		internal ParseQuery<T> where(Func<T, bool> predicate)
		{
			return new ParseQuery<T>(this, predicate, descendingKey);
		}

		public Task<IEnumerable<T>> FindAsync()
		{
			try
			{
				if (ParseClient.offline)
				{
					throw new InvalidOperationException("The server cannot be reached.");
				}
				return Task.FromResult<IEnumerable<T>>(findNow());
			}
			catch (Exception e)
			{
				return Task.FromException<IEnumerable<T>>(e);
			}
		}

		internal List<T> findNow()
		{
			List<T> found = ParseClient.rows(className).OfType<T>().Where(matches).ToList();
			if (descendingKey != null)
			{
				// A stable sort: rows with equal values keep the order they were created in.
				found = found.OrderByDescending(obj => obj.ContainsKey(descendingKey) ? obj[descendingKey] : null, ParseClient.valueComparer).ToList();
			}
			return found;
		}

		bool matches(T obj)
		{
			foreach (Func<T, bool> constraint in constraints)
			{
				try
				{
					if (!constraint(obj))
					{
						return false;
					}
				}
				catch (Exception e) when (e is KeyNotFoundException || e is InvalidCastException)
				{
					return false;
				}
			}
			return true;
		}

		public override string ToString()
		{
			return "ParseQuery<" + typeof(T).Name + ">(" + className + ", " + constraints.Count + " constraints" + (descendingKey != null ? ", by " + descendingKey + " descending" : "") + ")";
		}
	}

	public static class ParseQueryExtensions
	{
		/// <summary>The LINQ "where" clause: the predicate is compiled and kept as one more constraint.</summary>
		public static ParseQuery<TSource> Where<TSource>(this ParseQuery<TSource> source, Expression<Func<TSource, bool>> predicate) where TSource : ParseObject
		{
			return source.where(predicate.Compile());
		}
	}
}
