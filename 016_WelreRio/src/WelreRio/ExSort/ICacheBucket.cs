/*
 * Bucket contracts that can be enumerated in both directions, expose their first and last items
 * and are disposable. ISortableBucket adds a long count and sorting driven by a supplied comparer.
 */
using System;
using System.Collections.Generic;

namespace WelreRio.ExSort
{
  public interface ICacheBucket<T> : IReverseEnumerable<T>, IDisposable
  {
    long CacheEntries( IEnumerator<T> enumerator );

    T First { get; }

    T Last { get; }
  }

  public interface IReverseEnumerable<T> : IEnumerable<T>
  {
    IEnumerator<T> GetReverseEnumerator();
  }

  public interface ISortableBucket<T> : IReverseEnumerable<T>, IDisposable
  {
    T First { get; }

    T Last { get; }

    long Count { get; }

    void Sort( IComparer<T> comparer );
  }
}
