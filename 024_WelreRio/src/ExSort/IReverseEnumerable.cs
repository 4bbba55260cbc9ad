using System.Collections.Generic;

namespace WelreRio.ExSort
{
/// <summary>
/// Reverse enumerator interface.
/// </summary>
/// <typeparam name="T">Data type.</typeparam>
public interface IReverseEnumerable<T> : IEnumerable<T>
{
    /// <summary>
    /// Walks the items from last to first.
    /// </summary>
    IEnumerator<T> GetReverseEnumerator();
}
}
