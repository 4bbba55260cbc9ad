/*
 * Provides two in-memory containers: a binary heap with growable storage, keyed by T0, and an
 * array-backed bucket that sorts and enumerates a prefix of its storage. The heap stores entries
 * in a 0-based array but numbers positions from 1, so the children of position k are 2k and 2k+1.
 * Popped entries stay in the array just past Size, which lets Restore put them back and Rebuild
 * re-key them. A Push writes into the slot of the most recently popped entry.
 */
using System;
using System.Collections.Generic;
using WelreRio.ExSort;

/// <summary>
/// A simple heap class
/// </summary>
/// <typeparam name="T0">Key type</typeparam>
/// <typeparam name="T1">Value type</typeparam>
internal sealed class PriorityQueue<T0, T1>
{
    /// <summary>
    /// Upper limit for array growth. Once the array is this long and full, Push throws
    /// OverflowException.
    /// </summary>
    private const int MaxHeapCapacity = 65536;

    System.Collections.Generic.IComparer<T0> keyComparer;
    KeyValuePair<T0, T1>[] items;
    int size;
    /// <summary>
    /// Counts Pop calls since construction or the last Rebuild. Restore and Rebuild treat numPops +
    /// size entries of the array as live.
    /// </summary>
    int numPops;
    readonly bool descending;

    /// <summary>
    /// capacity is the initial array length. With capacity 0, the first Push grows the array to 1.
    /// </summary>
    public PriorityQueue(System.Collections.Generic.IComparer<T0> keyComparer, int capacity, bool descending)
    {
        this.items = new KeyValuePair<T0, T1>[capacity];
        this.descending = descending;
        this.keyComparer = keyComparer;
        this.size = 0;
        this.numPops = 0;
    }

    public T1 Head
    {
        get
        {
            if (this.size <= 0)
                throw new InvalidOperationException("Heap is empty.");

            return items[0].Value;
        }
    }

    public int Size
    {
        get
        {
            return size;
        }
    }

    public bool IsEmpty
    {
        get
        {
            return size <= 0;
        }
    }

    public KeyValuePair<T0, T1> Peek
    {
        get
        {
            return items[0];
        }
    }

    public IComparer<T0> Comparer
    {
        get
        {
            return keyComparer;
        }
    }

    /// <summary>
    /// The root is swapped with the last live entry before size shrinks, so after the call the
    /// returned entry sits at index size, just past the heap.
    /// </summary>
    public KeyValuePair<T0, T1> Pop()
    {
        if (this.size <= 0)
            throw new InvalidOperationException("Heap is empty.");

        KeyValuePair<T0, T1> retVal = this.items[0];

        if (this.size > 1)
        {
            // move the last item to the root
            Exchange(1, this.size);
            this.size--;
            this.numPops++;
            // heap down operation 
            HeapDown();
            return retVal;
        }

        this.size--;
        this.numPops++;

        return retVal;
    }

    public void Push(T0 key, T1 value)
    {
        if (this.size >= this.items.Length)
        {
            // grow the array by half when capacity is not enough
            if (this.items.Length >= MaxHeapCapacity)
                throw new OverflowException(string.Format("Heap capacity exceeded ({0}).", MaxHeapCapacity));

            // Grows by half, by at least one slot, and never beyond the cap: 10 becomes 15, 1
            // becomes 2, and 50000 becomes 65536.
            Array.Resize(ref this.items, Math.Min(Math.Max(this.items.Length * 3 / 2, this.items.Length + 1), MaxHeapCapacity));
        }

        this.items[this.size++] = new KeyValuePair<T0, T1>(key, value);

        this.HeapUp();
    }

    /// <summary>
    /// Replaces the root's key while keeping its value, then sifts the root down to restore heap
    /// order.
    /// </summary>
    public void Realign(T0 key)
    {
        T1 val = items[0].Value;
        items[0] = new KeyValuePair<T0, T1>(key, val);
        HeapDown();
    }

    /// <summary>
    /// Puts popped entries back into the heap. size grows one step at a time, and HeapUp sifts each
    /// entry that sat past the heap. The final decrement undoes the increment that ended the loop.
    /// </summary>
    public void Restore()
    {
        int oldSize = this.numPops + this.size;

        while (++this.size <= oldSize)
            this.HeapUp();

        this.size--;
    }

    public delegate T0 KeySelector(T1 value);

    /// <summary>
    /// Copies all numPops + size entries, empties the heap and pushes each value back with the key
    /// that func computes, so popped entries return as well.
    /// </summary>
    public void Rebuild(KeySelector func)
    {
        int oldSize = this.numPops + this.size;
        KeyValuePair<T0, T1>[] myItemsCopy = new KeyValuePair<T0, T1>[oldSize];
        Array.Copy(this.items, myItemsCopy, oldSize);

        this.numPops = this.size = 0;

        for (int idx = 0; idx < oldSize; idx++)
        {
            T1 val = myItemsCopy[idx].Value;
            Push(func(val), val);
        }

        Array.Clear(myItemsCopy, 0, oldSize);
        myItemsCopy = null;
    }

    /// <summary>
    /// Walk thorugh all items in the heap. Use a delegate.
    /// </summary>
    public void Walk(Action<T1> func)
    {
        // Visits every slot of the array, including entries past Size and slots that were never
        // filled.
        foreach (KeyValuePair<T0, T1> val in this.items)
            func(val.Value);
    }

    /// <summary>
    /// Positions are 1-based. A position past size loses every comparison, so a missing right child
    /// is never chosen. descending negates the result, which turns the min-heap into a max-heap.
    /// </summary>
    private int Compare(int leftIndex, int rightIndex)
    {
        if (rightIndex > this.size)
            return -1;

        if (leftIndex > this.size)
            return 1;

        int res = this.keyComparer.Compare(items[leftIndex - 1].Key, items[rightIndex - 1].Key);

        return descending ? -res : res;
    }

    private void Exchange(int leftIndex, int rightIndex)
    {
        KeyValuePair<T0, T1> val = items[leftIndex - 1];
        items[leftIndex - 1] = items[rightIndex - 1];
        items[rightIndex - 1] = val;
    }

    private void HeapUp()
    {
        // Balance the heap after add, new index=size-1
        for (int i = this.size; i > 1; )
        {
            int parent = i / 2;

            if (this.Compare(parent, i) <= 0)
                break;

            // move the smaller heapNode up to the parent
            Exchange(i, parent);

            i = parent;
        }
    }

    private void HeapDown()
    {
        // Runs while k has a left child. k moves down to whichever child sorts first, with the
        // left child winning ties, and the loop stops once k sorts no later than both children.
        for (int k = 1; (k << 1) <= size; )
        {
            if (this.Compare(k, (k << 1)) > 0)
            {
                if (this.Compare((k << 1), (k << 1) + 1) <= 0)
                {
                    Exchange(k, (k << 1));
                    k = k << 1;
                    continue;
                }

                Exchange(k, (k << 1) + 1);
                k = (k << 1) + 1;
                continue;
            }

            if (this.Compare(k, (k << 1) + 1) <= 0)
                break;

            Exchange(k, (k << 1) + 1);
            k = (k << 1) + 1;
        }
    }
}

/// <summary>
/// Simple memory based implementation of an in memory bucket
/// </summary>
internal sealed class SortableBucket<T> : IReverseEnumerable<T>, ISortableBucket<T>
{
    readonly T[] items;
    readonly int count;

    public SortableBucket(T[] items, int count = -1)
    {
        this.items = items;
        // A count of zero or less means the whole array, so count 0 does not give an empty bucket.
        this.count = count <= 0 ? items.Length : count;
    }

    public T[] Storage
    {
        get
        {
            return items;
        }
    }

    public T Last
    {
        get
        {
            return items[this.count - 1];
        }
    }

    public T First
    {
        get
        {
            return items[0];
        }
    }

    public void Sort(System.Collections.Generic.IComparer<T> comparer)
    {
        // This sorts only the first count items of the storage array.
        Array.Sort(items, 0, this.count, comparer);
    }

    public long Count
    {
        get
        {
            return this.count;
        }
    }

    public IEnumerator<T> GetReverseEnumerator()
    {
        for (int idx = this.count - 1; idx >= 0; idx--)
            yield return this.items[idx];
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public System.Collections.Generic.IEnumerator<T> GetEnumerator()
    {
        // A full bucket uses the array's own enumerator; a partial one yields only the first count
        // items.
        if (this.count != this.items.Length)
            return EnumerateItems();

        return ((IEnumerable<T>)this.items).GetEnumerator();
    }

    private IEnumerator<T> EnumerateItems()
    {
        for (int idx = 0; idx < this.count; idx++)
            yield return this.items[idx];
    }

    public void Dispose()
    {
    }
}
