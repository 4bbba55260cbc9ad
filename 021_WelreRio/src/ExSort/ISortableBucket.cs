/*
 * A bucket sorted with a comparer the caller supplies, enumerable both ways, with First, Last and
 * a long Count.
 */
using System;
using System.Collections.Generic;

namespace WelreRio.ExSort {
	public interface ISortableBucket<T> : IReverseEnumerable<T>, IDisposable {
		void Sort(IComparer<T> comparer);

		T First { get; }
		T Last { get; }
		long Count { get; }
	}
}
