// Stand-in for the LinqTools library, which no package registry serves: the extension methods that
// RalneRex calls, each handed on to System.Linq.Enumerable.
using System;
using System.Collections.Generic;
using System.Linq;

namespace LinqTools
{
    public static class LinqExtensions
    {
        public static IOrderedEnumerable<TSource> OrderBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            return Enumerable.OrderBy(source, keySelector);
        }

        public static List<TSource> ToList<TSource>(this IEnumerable<TSource> source)
        {
            return Enumerable.ToList(source);
        }
    }
}
