/*
 * Declares an untyped cursor, a releasable contract, and a typed enumerator that combines both and
 * adds a Value.
 */
namespace Enumeration {

    interface IUntypedEnumerator {

        bool MoveNext();
        object Current { get; }

        void Reset();

    }

    interface IReleasable {

        void Release();

    }

    interface ITypedEnumerator<T> : IUntypedEnumerator, IReleasable {

        T Value { get; }

    }

}
