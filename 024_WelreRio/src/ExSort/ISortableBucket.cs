using System.Collections.Generic;

namespace WelreRio.ExSort
{
/// <summary>
/// Interface for iterating sorted content in both directions.
/// </summary>
/// <typeparam name="T">Data type.</typeparam>
public interface ISortableBucket<T> : IReverseEnumerable<T>, System.IDisposable
{
    T First { get; }
    T Last { get; }

    /// <summary>
    /// Sorts in place; First, Last and enumeration follow the comparer order afterwards.
    /// </summary>
    void Sort(IComparer<T> comparer);

    long Count { get; }
}
}
