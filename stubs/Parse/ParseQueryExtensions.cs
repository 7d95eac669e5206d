using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq.Expressions;

namespace Parse
{
	public static class ParseQueryExtensions
	{
		public static ParseQuery<TSource> Where<TSource>(this ParseQuery<TSource> source, Expression<Func<TSource, bool>> predicate) => default;
	}
}
