/*
 * Describes a search row's record and fields, and reads values by field name from an untyped row
 * object.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.NetSuite
{
  [ComVisible( true )]
  [Guid( "558E2A3F-CC6C-4348-9A36-84922C95046D" )]
  public interface ISearchRow
  {
    string Record { get; }

    IField[] GetFields();
    object GetFieldValue( object searchRow, string field );
  }
}
