/*
 * Opens a table as a rowset over COM. The table is named by a tagDBID, riid picks the interface
 * returned in ppRowset, and the HRESULT comes back as an int.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace WelreRio.SqlServer.SSIS;

[ComImport]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[Guid("0C733A69-2A1C-11CE-ADE5-00AA0044773D")]
[SuppressUnmanagedCodeSecurity]
internal interface IOpenRowset
{
	[MethodImpl(MethodImplOptions.PreserveSig)]
	int OpenRowset([In] IntPtr pUnkOuter, [In] tagDBID pTableID, [In] IntPtr pIndexID, [In] ref Guid riid, [In] int cPropertySets, [In] IntPtr rgPropertySets, [MarshalAs(UnmanagedType.Interface)] out object ppRowset);
}
