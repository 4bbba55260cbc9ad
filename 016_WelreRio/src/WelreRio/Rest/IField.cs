/*
 * Describes one resource field with an id kept separate from its name, key and read-only flags,
 * type and size details, and flags for composite, array and automatic selection on read.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.Rest
{
  [ComVisible( true )]
  [Guid( "68A688EF-9E91-49BE-8D4D-4C781B270CDB" )]
  public interface IField
  {
    string Id { get; }
    string Name { get; }
    bool IsKey { get; }
    int FieldType { get; }
    int Length { get; }
    int Precision { get; }
    int Scale { get; }
    bool ReadOnly { get; }
    bool Composite { get; }
    bool IsArray { get; }
    bool AutoSelectForRead { get; }
  }
}
