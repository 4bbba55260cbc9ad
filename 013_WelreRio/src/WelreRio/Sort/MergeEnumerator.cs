/*
 * Merges several already ordered buckets into one ordered sequence, using a priority queue keyed
 * by each bucket's next value. A bucket is queued with its first element as key, or its last when
 * reverse is set, and its enumerator is opened only when the bucket first reaches the head.
 * MoveNext advances the head bucket, passes its new value to the queue for reordering, and drops
 * buckets that run out. Current always reads from the head, and with distinct set, values the
 * comparer calls equal to the one just returned are skipped.
 */
using System;
using System.Collections.Generic;

namespace WelreRio.Sort
{
    internal sealed class MergeEnumerator<T> : IEnumerator<T>
    {
        private readonly bool reverse;
        private readonly bool distinct;
        private readonly bool disposeInner;
        private PriorityQueue<T, MergeEnumerator<T>.Wrapper> _queue;

        internal MergeEnumerator(IComparer<T> comparer, int count, bool distinct, bool disposeInner, bool reverse)
        {
            this.disposeInner = disposeInner;
            this.reverse = reverse;
            this.distinct = distinct;
            this._queue = new PriorityQueue<T, Wrapper>(comparer, count, reverse);
        }

        internal MergeEnumerator(IEnumerator<BucketHandle<T>> enumerator, IComparer<T> comparer, int count, bool distinct, bool disposeInner, bool reverse)
          : this(comparer, count, distinct, disposeInner, reverse)
        {
            ImportBuckets(enumerator);
        }

        internal void ImportBuckets(IEnumerator<BucketHandle<T>> enumerator)
        {
            while (enumerator.MoveNext())
                ImportOne(enumerator.Current);
        }

        internal void ImportOne(BucketHandle<T> b)
        {
            Wrapper wrapper = new Wrapper(b);
            // The key is the bucket's starting element in the merge direction, so buckets can be
            // ordered before any enumerator exists.
            _queue.Push(reverse ? b._last : b._first, wrapper);
        }

        public bool IsEmpty
        {
            get
            {
                return _queue.IsEmpty;
            }
        }

        public T Current
        {
            get
            {
                var head = _queue.Head;
                // A head without an enumerator means no element has been produced yet, either
                // because MoveNext was never called or because Reset ran.
                if (head._enumerator == null)
                    throw new InvalidOperationException("enumeration not started");
                return head._enumerator.Current;
            }
        }

        public bool MoveNext()
        {
            // Before the first element exists there is no previous value to compare against, so a
            // plain advance is enough.
            if (!distinct || _queue.IsEmpty || _queue.Head._enumerator == null)
                return MoveNextLoop();

            // Keep the value just returned and advance until a different one appears or the input
            // ends; merged 1,2,2,3 at the first 2 skips the second 2 and lands on 3.
            T elem = Current;
            bool b = false;
            do
                b = MoveNextLoop();
            while (b && _queue.Comparer.Compare(elem, Current) == 0);

            return b;
        }

        private bool MoveNextLoop()
        {
            while (!_queue.IsEmpty)
            {
                Wrapper head = _queue.Head;
                if (head._enumerator == null)
                {
                    // The bucket is at the head for the first time, so it is opened in the merge
                    // direction. Its first element is the key it was queued with, so no Realign is
                    // needed.
                    head._enumerator = head._bucket.GetEnumerator(reverse);
                    return head._enumerator.MoveNext();
                }

                // The head moved on, so its new value becomes its key and another bucket may now
                // lead.
                if (head._enumerator.MoveNext()) 
                    _queue.Realign(head._enumerator.Current);
                else
                {
                    // An exhausted bucket leaves the queue, and its data is disposed only when
                    // disposeInner was given.
                    Wrapper deleted = _queue.Pop().Value;
                    if (disposeInner) 
                        deleted._bucket.Dispose();
                    if (_queue.IsEmpty)
                        return false;
                }

                // A head that was already started is already positioned on the next element in
                // order; an unstarted head goes round the loop to be opened.
                if (_queue.Head._enumerator != null)
                    return true;
            }
            return false;
        }

        public void Reset()
        {
            // Closes the enumerator of each wrapper still queued and re-keys it by its bucket's
            // starting element, so enumeration restarts from the beginning of those buckets.
            _queue.Rebuild(_queue_DisposeEnumerator);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only enumerators are disposed here, not buckets; the null check makes repeated calls
        /// harmless.
        /// </summary>
        protected void Dispose(bool managed)
        {
            if (_queue != null)
            {
                _queue.Walk(delegate (Wrapper wrapper)
                {
                    if (wrapper._enumerator != null)
                        wrapper._enumerator.Dispose();
                    wrapper._enumerator = null;
                });
                _queue = null;
            }                
        }

        ~MergeEnumerator()
        {
            Dispose(true);
        }

        // IEnumerator Current
        object System.Collections.IEnumerator.Current
        {
            get
            {
                return Current;
            }
        }

        // IEnumerator MoveNext
        bool System.Collections.IEnumerator.MoveNext()
        {
            return MoveNext();
        }

        // IEnumerator Reset
        void System.Collections.IEnumerator.Reset()
        {
            Reset();
        }

        private T _queue_DisposeEnumerator(Wrapper wrapper)
        {
            if (wrapper._enumerator != null)
                wrapper._enumerator.Dispose();
            wrapper._enumerator = null;
            return reverse ? wrapper._bucket._last : wrapper._bucket._first;
        }

        /// <summary>
        /// Pairs a bucket with its enumerator, which stays null until the bucket first reaches the
        /// head.
        /// </summary>
        private sealed class Wrapper
        {
            internal BucketHandle<T> _bucket;
            internal IEnumerator<T> _enumerator;
            internal Wrapper(BucketHandle<T> bucket)
            {
                _bucket = bucket;
                _enumerator = null;
            }
        }
    }
}
