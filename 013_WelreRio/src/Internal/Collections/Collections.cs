/*
 * Non-generic and generic enumeration interfaces shaped like IEnumerable and IEnumerator; the
 * typed enumerator adds Dispose and a T-typed Current.
 */
namespace Internal.Collections
{
	internal interface IEnumerableBase
	{
		IEnumeratorBase GetBaseEnumerator();
	}

	internal interface IEnumerableOf<T> : IEnumerableBase
	{
		IEnumeratorOf<T> GetEnumerator();
	}

	internal interface IEnumeratorBase
	{
		bool MoveNext();

		object Current { get; }

		void Reset();
	}

	internal interface IDisposableBase
	{
		void Dispose();
	}

	internal interface IEnumeratorOf<T> : IEnumeratorBase, IDisposableBase
	{
		/// <summary>
		/// The new keyword hides IEnumeratorBase.Current, so a caller holding the base interface
		/// still gets object.
		/// </summary>
		new T Current { get; }
	}
}
