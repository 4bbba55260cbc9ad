/*
 * Imports the standard COM ISupportErrorInfo interface. PreserveSig makes its method return the
 * raw HRESULT instead of throwing.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
  [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("DF0B3D60-548F-101B-8E65-08002B2BD119")]
  internal interface ISupportErrorInfo
  {
    [PreserveSig]
    int InterfaceSupportsErrorInfo([In] ref Guid riid);
  }
}
