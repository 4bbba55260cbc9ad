/*
 * A bucket that is filled from an enumerator, can be read forward and backward, and exposes its
 * first and last items.
 */
using System;
using System.Collections.Generic;

namespace WelreRio.ExSort
{
	public interface ICacheBucket<T> : IReverseEnumerable<T>, IDisposable
	{
		long CacheEntries(IEnumerator<T> enumerator);

		T First { get; }
		T Last { get; }
	}
}
