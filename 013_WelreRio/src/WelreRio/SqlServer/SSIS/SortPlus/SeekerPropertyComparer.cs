/*
 * Orders seekers by a composite key, comparing one column at a time in sort-key position order and
 * stopping at the first difference. The comparison function for each column is chosen once from
 * its data type, and the results for descending columns are negated.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace WelreRio.SqlServer.SSIS.SortPlus
{
   sealed class SeekerPropertyComparer : IComparer<Seeker>
   {
      public delegate int CompareDelegate(object o1, object o2);

      readonly CompareDelegate[] comparers;    // composite key comparers
      readonly IColumnSortInfo[] infos;   // column sort info

      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="sortInfos">
      /// Composite key sort column information
      /// </param>
      public SeekerPropertyComparer(ICollection<IColumnSortInfo> sortInfos)
      {
         // Each info goes to its SortKeyPosition minus one, so positions must run from 1 to the
         // info count without gaps or repeats. A position out of that range throws, and a repeated
         // position leaves a slot null.
         infos = new IColumnSortInfo[sortInfos.Count];
         comparers = new CompareDelegate[sortInfos.Count];

         foreach (IColumnSortInfo sortInfo in sortInfos)
         {
            int pos = sortInfo.SortKeyPosition - 1;
            infos[pos] = sortInfo;
            comparers[pos] = GetComparer(sortInfo);
         }
      }

      /// <summary>
      /// Compares to seekers
      /// </summary>
      /// <param name="x">Left seeker</param>
      /// <param name="y">Right seeker</param>
      public int Compare(Seeker x, Seeker y)
      {
         int result = 0;

         for (int i = 0; i < comparers.Length; i++)
         {
            IColumnSortInfo colInfo = infos[i];
            object valueX = x[colInfo.ColumnName];
            object valueY = y[colInfo.ColumnName];
            // A null left value sorts before a non-null right value and equals a null one, while a
            // non-null left value goes to the column comparer even if the right value is null. The
            // sign flip below also applies here, so descending columns put nulls last.
            result = valueX == null ? (valueY == null ? 0 : -1) : comparers[i](valueX, valueY);
            if (!colInfo.IsSortAscending)
               result = -result;
            if (result != 0)
               break;
         }

         return result;
      }

      /// <summary>
      /// Generates a column comparer that uses native value types
      /// </summary>
      /// <param name="info">Target column</param>
      /// <returns>Comparer function</returns>
      static CompareDelegate GetComparer(IColumnSortInfo info)
      {
         switch (info.DataType)
         {
            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_EMPTY:
            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NULL:
            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_BYTES:
            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_IMAGE:
               // Empty, null and binary types have no ordering here, so building a comparer for
               // them fails at construction.
               throw new System.IO.InvalidDataException(String.Format(Res.SortPlus.ErrUnsupportedDataType_2P, info.ColumnName, info.DataType.ToString()));
            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_STR:
            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR:
            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_TEXT:
            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NTEXT:
               return delegate (object o1, object o2)
               {
                  // Strings are compared with the column's own culture information and compare
                  // options.
                  return string.Compare((string)o1, (string)o2, info.CompareInfo, info.CompareOptions);
               };
            default:
               return delegate (object o1, object o2)
               {
                  // Any other value must implement IComparable and accept the right value's type.
                  return ((IComparable)o1).CompareTo(o2);
               };
         }
      }
   }
}
