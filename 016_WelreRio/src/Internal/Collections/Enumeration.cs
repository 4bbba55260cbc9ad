/*
 * Declares non-generic and generic enumerable and enumerator contracts; the generic ones hide the
 * base GetEnumerator and Current with typed versions.
 */
namespace Internal.Collections
{
    internal interface IItemEnumerable
    {
        IItemEnumerator GetEnumerator();
    }

    internal interface IItemEnumerable<T> : IItemEnumerable
    {
        new IItemEnumerator<T> GetEnumerator();
    }

    internal interface IItemEnumerator
    {
        bool MoveNext();

        object Current { get; }

        void Reset();
    }

    internal interface IItemDisposable
    {
        void Dispose();
    }

    /// <summary>
    /// Only the generic enumerator adds Dispose.
    /// </summary>
    internal interface IItemEnumerator<T> : IItemEnumerator, IItemDisposable
    {
        new T Current { get; }
    }
}
