/*
 * Per-resource contract. SetParameters, Endpoint, ExtendMetadata and LocaleID are settable inputs.
 * GetData reads named fields in batches through a ref iterator. The write calls take arrays of
 * untyped resources and return IStatus arrays, and composite data is read from or replaced on a
 * single resource.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.Rest
{
  [ComVisible( true )]
  [Guid( "E9FD3BEB-D3F0-4F5A-89C7-CF70F9030343" )]
  public interface IResourceManager
  {
    string Name { get; }
    string Composite { get; }
    string ExtendMetadata { get; set; }
    string Endpoint { get; set; }
    /// <summary>
    /// LocaleID has no getter, so it can be set but not read back.
    /// </summary>
    int LocaleID { set; }

    void SetParameters( string[] parameters );
    string[] GetCollections();
    IField[] GetFields();
    object NewResource();
    void SetFieldValue( object instance, string name, object value );
    object GetFieldValue( object instance, string name );
    object[] GetData( string[] fields, int batchSize, ref string iterator );
    IStatus[] Create( object[] list );
    IStatus[] Update( object[] list );
    IStatus[] Delete( object[] list );
    IStatus[] Upsert( object[] list );
    object[] GetCompositeData( object resource );
    void UpdateComposite( object resource, object[] list );
  }
}
