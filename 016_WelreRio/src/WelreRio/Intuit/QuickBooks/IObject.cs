/*
 * Per-object contract in which the field list and new instances depend on an operation code.
 * Fields are read and written by name on untyped instances. Batch writes return IStatus arrays,
 * Delete and Void take string IDs, and GetData pages with a batch size and a ref iterator.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.Intuit.QuickBooks
{
  [ComVisible( true )]
  [Guid( "AD5968CF-86D4-47DF-86AA-3B3A76D38D5F" )]
  public interface IObject
  {
    string Name { get; }
    bool IsComposite { get; }

    IField[] GetFields( uint operation );
    object NewObject( uint operation );
    void SetFieldValue( object instance, string field, object value );
    object GetFieldValue( object instance, string field );
    object[] GetData( object query, string[] fields, ref string iterator, int batchSize );
    IStatus[] Create( object[] list );
    IStatus[] Update( object[] list );
    void UpdateComposite( object instance, string key, object[] list );
    IStatus[] Delete( string[] list );
    IStatus[] Void( string[] list );
  }
}
