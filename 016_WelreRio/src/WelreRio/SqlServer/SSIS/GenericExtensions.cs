/*
 * Extension helpers for sequences, single values and dictionaries, typed with the local FuncCompat
 * and ActionCompat delegates instead of Func and Action. Apply is built on Let, so each runs its
 * delegate once on the value.
 */
using System.Collections;
using System.Collections.Generic;

namespace WelreRio.SqlServer.SSIS
{
	public static class GenericExtensions
	{
		/// <summary>
		/// Pairs items by position and stops at the shorter sequence's end, e.g. [1,2,3] with
		/// ["a","b"] yields two results; e2 is not advanced once e1 is exhausted.
		/// </summary>
		public static IEnumerable<TResult> ZipCompat<TFirst, TSecond, TResult>(this IEnumerable<TFirst> xs1, IEnumerable<TSecond> xs2, FuncCompat<TFirst, TSecond, TResult> mapper)
		{
			using (var e1 = xs1.GetEnumerator())
			using (var e2 = xs2.GetEnumerator())
				while (e1.MoveNext() && e2.MoveNext())
					yield return mapper(e1.Current, e2.Current);
		}

		public delegate TResult FuncCompat<in T1, out TResult>(T1 arg1);
		
		public delegate TResult FuncCompat<in T1, in T2, out TResult>(T1 arg1, T2 arg2);

		public delegate void ActionCompat<in T>(T obj);

		/// <summary>Logical equivalent of "it |>" in F#</summary>
		public static TResult Let<TSource, TResult>(this TSource source, FuncCompat<TSource, TResult> map)
		{
			return map(source);
		}

		/// <summary>
		/// Returns the same value after the action runs, so calls can chain.
		/// </summary>
		public static TSource Apply<TSource>(this TSource source, ActionCompat<TSource> with)
		{
			return source.Let(a =>
			{
				with(a);
				return a;
			});
		}

		/// <summary>
		/// A stored default value looks the same as a missing key.
		/// </summary>
		public static TResult GetValueByKeyOrDefault<TSource, TResult>(this IDictionary<TSource, TResult> source, TSource key, TResult defaultValue = default(TResult))
		{
			return source.TryGetValue(key, out var value) ? value : defaultValue;
		}

		/// <summary>
		/// The class constraint is needed so null can be returned when the predicate fails.
		/// </summary>
		public static TSource ValueIf<TSource>(this TSource source, FuncCompat<TSource, bool> predicate) where TSource: class
		{
			return predicate(source) ? source : null;
		}

		/// <summary>
		/// A null comparer means the default equality comparer; duplicates are dropped.
		/// </summary>
		public static HashSet<T> ToHashSet<T>(this IEnumerable<T> source, IEqualityComparer<T> comparer = null)
		{
			return new HashSet<T>(source, comparer);
		}
	}
}
