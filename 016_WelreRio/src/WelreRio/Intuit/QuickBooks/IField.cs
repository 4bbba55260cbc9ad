/*
 * Describes one field by name, key flag, numeric type code, length, precision and scale.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.Intuit.QuickBooks
{
  [ComVisible( true )]
  [Guid( "51D6582B-247E-4B9B-B5CD-B21A83BFDD13" )]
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
