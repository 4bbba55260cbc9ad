/*
 * Declares enumerables that hand out either an untyped enumerator or a typed one.
 */
namespace Enumeration {

    interface IUntypedEnumerable {

        IUntypedEnumerator GetUntypedEnumerator();

    }

    interface ITypedEnumerable<T> : IUntypedEnumerable {

        ITypedEnumerator<T> GetEnumerator();

    }

}
