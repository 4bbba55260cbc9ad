using System.Collections.Generic;

namespace WelreRio.ExSort
{
/// <summary>
/// Interface for iterating cached entries.
/// </summary>
/// <typeparam name="T">Data type.</typeparam>
public interface ICacheBucket<T> : IReverseEnumerable<T>, System.IDisposable
{
    /// <summary>
    /// Returns the number of entries taken from the enumerator.
    /// </summary>
    long CacheEntries(IEnumerator<T> enumerator);
    T First { get; }
    T Last { get; }
}
}
