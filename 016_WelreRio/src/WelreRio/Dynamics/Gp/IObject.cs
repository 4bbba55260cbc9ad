/*
 * Per-object contract in which a summary flag is passed to GetProperties, NewObject and GetData,
 * so callers choose between the summary and full shapes. Instances are untyped and accessed by
 * property name, and composite members are read and replaced by key.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.Dynamics.Gp
{
  [ComVisible( true )]
  [Guid( "1BEF0835-BD7D-4DD4-819D-DBB25F5CAEE9" )]
  public interface IObject
  {
    string Name { get; }
    bool IsComposite { get; }

    IProperty[] GetProperties( bool summary );
    object NewObject( bool summary );
    void SetPropertyValue( object instance, string property, object value );
    object GetPropertyValue( object instance, string property );
    object GetObjectById( object id );
    /// <summary>
    /// ref lets GetData write a new iterator string back into the caller's variable.
    /// </summary>
    object[] GetData( string criteriaXML, bool summary, ref string iterator );
    object[] GetCompositeData( object instance, string key );
    void Create( object instance );
    void Update( object instance );
    void UpdateComposite( object instance, string key, object list );
    void Delete( object id );
    void Void( object id );
  }
}
