/*
 * Hashtable whose indexer read throws a formatted ObjectNotFound exception for a missing key
 * instead of returning null. Writes through the indexer keep the base behavior.
 */
namespace WelreRio.SqlServer.SSIS
{
  using System;
  using System.Collections;


  internal sealed class KeyNotFoundExceptionHashtable : Hashtable
  {
    public KeyNotFoundExceptionHashtable()
    {
    }

    public KeyNotFoundExceptionHashtable(int capacity, IEqualityComparer comparer) : base(capacity, comparer)
    {
    }

    public override object this[object key]
    {
      get
      {
        if (!base.Contains(key))
          throw new Exception(string.Format(Res.Common.ObjectNotFound_1P, key));
        return base[key];
      }
    }
  }
}
