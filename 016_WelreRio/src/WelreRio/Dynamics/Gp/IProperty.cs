/*
 * Describes one property by name, key flag, numeric type code, length, precision and scale.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.Dynamics.Gp
{
  [ComVisible( true )]
  [Guid( "A433E871-0964-4E0C-9205-767B68C6C7F1" )]
  public interface IProperty
  {
    string Name { get; }
    bool IsKey { get; }
    int PropertyType { get; }
    int Length { get; }
    int Precision { get; }
    int Scale { get; }
  }
}
