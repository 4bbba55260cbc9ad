/*
 * Describes one directory attribute by name, read-only flag, numeric type code, length, precision
 * and scale.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.Ldap
{
  [ComVisible(true)]
  [Guid("341C685A-7902-4F52-812D-7688F106C370")]
  public interface IAttribute
  {
    string Name { get; }
    bool ReadOnly { get; }
    int AttributeType { get; }
    int Length { get; }
    int Precision { get; }
    int Scale { get; }
  }
}
