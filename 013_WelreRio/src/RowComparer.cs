using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Orders buffer rows by their sort keys, key after key: strings by the key's culture and compare
/// options, byte arrays byte by byte, other values by their own ordering. A null sorts before any
/// value, unless the key ignores nulls, in which case a null equals anything. Descending keys
/// reverse their order.
/// </summary>
internal sealed class RowComparer : IComparer<BufferRow>
{
    readonly SortKeySpec[] keys;

    internal RowComparer(ICollection<SortKeySpec> keys)
    {
        this.keys = keys.ToArray();
    }

    public int Compare(BufferRow x, BufferRow y)
    {
        for (int i = 0; i < keys.Length; i++)
        {
            // a key names its column's place in the row (SortKeySpec.GetOrdinal)
            int ordinal = keys[i].GetOrdinal();
            int result = CompareValues(keys[i], x[ordinal], y[ordinal]);
            if (result != 0)
                return keys[i].IsDescending() ? -result : result;
        }
        return 0;
    }

    static int CompareValues(SortKeySpec key, object a, object b)
    {
        bool aNull = a == null || a is DBNull;
        bool bNull = b == null || b is DBNull;
        if (aNull || bNull)
        {
            if (key.GetIgnoreNulls() || (aNull && bNull))
                return 0;
            return aNull ? -1 : 1;
        }

        string sa = a as string;
        if (sa != null)
            return string.Compare(sa, (string)b, key.GetCulture(), key.GetCompareOptions());

        byte[] ba = a as byte[];
        if (ba != null)
        {
            byte[] bb = (byte[])b;
            int n = Math.Min(ba.Length, bb.Length);
            for (int i = 0; i < n; i++)
                if (ba[i] != bb[i])
                    return ba[i].CompareTo(bb[i]);
            return ba.Length.CompareTo(bb.Length);
        }

        return Comparer.Default.Compare(a, b);
    }
}
