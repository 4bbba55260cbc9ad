/*
 * Per-entity contract. NewEntity returns an untyped instance whose attributes are read and written
 * by name. Create, Update and Upsert take arrays of such objects plus UpdateOptions, while Delete
 * takes no options.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.Dynamics.Crm
{
  [ComVisible( true )]
  [Guid( "CBAC63BB-24DD-4460-A41A-0080ED457102" )]
  public interface IEntity
  {
    string Name { get; }

    IAttribute[] GetAttributes();
    object NewEntity();
    void SetAttributeValue( object entity, string name, object value );
    object GetAttributeValue( object entity, string name );
    IStatus[] Create( object[] list, UpdateOptions options );
    IStatus[] Update( object[] list, UpdateOptions options );
    IStatus[] Upsert( object[] list, UpdateOptions options );
    IStatus[] Delete( object[] list );
  }
}
