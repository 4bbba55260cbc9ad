/*
 * An enumerable that also offers GetReverseEnumerator for walking its items backward.
 */
using System.Collections.Generic;

namespace WelreRio.ExSort
{
	public interface IReverseEnumerable<T> : IEnumerable<T>
	{
		IEnumerator<T> GetReverseEnumerator();
	}
}
