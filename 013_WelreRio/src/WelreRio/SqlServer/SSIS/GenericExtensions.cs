/*
 * Declares delegate types shaped like Func and Action, plus extension methods written against
 * them: a pairwise Zip, fluent Let and Apply helpers, a dictionary lookup with a fallback, a
 * predicate-gated null, and a HashSet conversion.
 */
using System.Collections.Generic;

namespace WelreRio.SqlServer.SSIS
{
    public static class GenericExtensions
    {
        public delegate TResult FuncCompat<in T1, out TResult>(T1 arg1);
        public delegate TResult FuncCompat<in T1, in T2, out TResult>(T1 arg1, T2 arg2);
        public delegate void ActionCompat<in T>(T obj);

        #region Zip
        /// <summary>
        /// Lazily pairs items until either sequence runs out, so [1,2,3] with [a,b] yields two
        /// results. Both enumerators are disposed when iteration ends.
        /// </summary>
        public static IEnumerable<TResult> ZipCompat<TFirst, TSecond, TResult>(this IEnumerable<TFirst> xs1, IEnumerable<TSecond> xs2, FuncCompat<TFirst, TSecond, TResult> mapper)
        {
            using (var e1 = xs1.GetEnumerator())
            using (var e2 = xs2.GetEnumerator())
                while (e1.MoveNext() && e2.MoveNext())
                    yield return mapper(e1.Current, e2.Current);
        }
        #endregion
        #region Fluent Shim

        public static TResult Let<TSource, TResult>(this TSource source, FuncCompat<TSource, TResult> map) =>
            map(source);

        /// <summary>Enables fluent style of coding by injecting the execution of custom action in between.</summary>
        public static TSource Apply<TSource>(this TSource source, ActionCompat<TSource> with) =>
            source.Let(a =>
            {
                with(a);
                return a;
            });

        /// <summary>Returns the value with the specified key or the default value</summary>
        public static TResult GetValueByKeyOrDefault<TSource, TResult>(this IDictionary<TSource, TResult> source, TSource key, TResult defaultValue = default) =>
            source.TryGetValue(key, out TResult value) ? value : defaultValue;

        /// <summary>
        /// Returns source itself when the predicate holds and null otherwise, so a chain can test a
        /// value inline.
        /// </summary>
        public static TSource ValueIf<TSource>(this TSource source, FuncCompat<TSource, bool> predicate) where TSource : class =>
          predicate(source) ? source : (TSource)(object)null;

        /// <summary>
        /// A null comparer makes the set use default equality for T, and duplicates in source
        /// collapse to one entry.
        /// </summary>
        public static HashSet<T> ToHashSet<T>(this IEnumerable<T> source, IEqualityComparer<T> comparer = null) =>
            new HashSet<T>(source, comparer);

        #endregion
    }
}
