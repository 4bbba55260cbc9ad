/*
 * Describes one record field by name, key flag, numeric type code, length, precision and scale.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.NetSuite
{
  [ComVisible( true )]
  [Guid( "47C1F560-16E6-46DA-9559-AFA9BE4E81E9" )]
  public interface IField
  {
    string Name { get; }
    bool IsKey { get; }
    int FieldType { get; }
    int Length { get; }
    int Precision { get; }
    int Scale { get; }
  }
}
