/*
 * Per-record contract that builds record references from string IDs and creates untyped records.
 * It reads and writes their fields by name and reads or replaces composite data keyed by an id.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.NetSuite
{
  [ComVisible( true )]
  [Guid( "D95922D5-A5F9-4647-8D26-45EAA001450A" )]
  public interface IRecord
  {
    string Name { get; }
    bool IsComposite { get; }

    object GetRecordRef( string id );
    IField[] GetFields();
    object NewRecord();
    void SetFieldValue( object record, string field, object value );
    object GetFieldValue( object record, string field );
    object[] GetCompositeData( object record, string id );
    void UpdateComposite( object record, string id, object list );
  }
}
