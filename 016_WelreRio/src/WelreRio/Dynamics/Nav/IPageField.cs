/*
 * Describes one page field by name, numeric type code, length, precision and scale.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.Dynamics.Nav
{
  [ComVisible( true )]
  [Guid( "4599F0FC-B968-4DB8-A4E5-87018DE82CD2" )]
  public interface IPageField
  {
    string Name { get; }
    int FieldType { get; }
    int Length { get; }
    int Precision { get; }
    int Scale { get; }
  }
}
