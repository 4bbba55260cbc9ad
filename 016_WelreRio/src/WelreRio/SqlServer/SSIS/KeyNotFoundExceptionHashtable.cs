/*
 * Hashtable whose indexer throws a formatted not-found exception for a missing key instead of
 * returning null.
 */
using System;
using System.Collections;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class KeyNotFoundExceptionHashtable : Hashtable
    {
        public KeyNotFoundExceptionHashtable()
        {
        }
        public KeyNotFoundExceptionHashtable(int capacity, IEqualityComparer equalityComparer) : base(capacity, equalityComparer)
        {
        }

        public override object this[object key]
        {
            get
            {
                // Contains is checked first, so a key stored with a null value still returns null.
                if (!base.Contains(key))
                    throw new Exception(string.Format(Res.Common.ObjectNotFound_1P, key));
                return base[key];
            }
        }
    }
}
