/*
 * A Hashtable whose indexer read throws an exception naming the missing key, formatted with
 * Res.Common.ObjectNotFound_1P, instead of returning null.
 */
using System;
using System.Collections;

namespace WelreRio.SqlServer.SSIS
{
    internal class KeyNotFoundExceptionHashtable : System.Collections.Hashtable
    {
        public KeyNotFoundExceptionHashtable()
        {
        }

        public KeyNotFoundExceptionHashtable(int capacity, IEqualityComparer equalityComparer)
            : base(capacity, equalityComparer)
        {
        }

        public override object this[object key]
        {
            get
            {
                // Checks Contains, so a present key holding null still returns null.
                if (!base.Contains(key))
                    throw new Exception(string.Format(Res.Common.ObjectNotFound_1P, key));
                return base[key];
            }
        }
    }
}
