/*
 * Wraps a caller-supplied list as a sortable bucket that can be read forward or backward. The list
 * is held by reference, so Sort reorders the caller's list and Dispose empties it.
 */
using WelreRio.ExSort;
using System.Collections.Generic;

namespace WelreRio.Sort
{
    internal sealed class SortableBucket<T> : ISortableBucket<T>, IReverseEnumerable<T>
    {
        private readonly List<T> list;

        public SortableBucket(List<T> list)
        {
            this.list = list;
        }

        /// <summary>
        /// Reads the list's ends by index, so First and Last throw on an empty list.
        /// </summary>
        public T Last
        {
            get { return list[list.Count - 1]; }
        } 

        public T First
        {
            get { return list[0]; }
        } 

        public void Sort(IComparer<T> comparer)
        {
            list.Sort(comparer);
        }

        public long Count
        {
            get { return list.Count; }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        /// <summary>
        /// Yields by index from the end without copying the list.
        /// </summary>
        public IEnumerator<T> GetReverseEnumerator()
        {
            for (int i = list.Count - 1; i >= 0; i--)
                yield return list[i];
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
            list.Clear();
        }
    }
}
