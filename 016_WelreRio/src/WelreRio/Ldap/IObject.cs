/*
 * Named object that exposes its attributes as an IAttribute array.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.Ldap
{
  [ComVisible( true )]
  [Guid( "703E6436-747D-4F35-88E1-23FFCE9126F3" )]
  public interface IObject
  {
    string Name { get; }

    IAttribute[] GetAttributes();
  }
}
