/*
 * Bulk-inserts rows into a native rowset. InsertRow sends one row through an accessor and a data
 * pointer, and Commit writes out the inserted rows, with fDone marking the end of the load.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace WelreRio.SqlServer.SSIS;

[ComImport]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[Guid("5CF4CA13-EF21-11D0-97E7-00C04FC2AD98")]
[SuppressUnmanagedCodeSecurity]
internal interface IRowsetFastLoad
{
	[MethodImpl(MethodImplOptions.PreserveSig)]
	int InsertRow([In] IntPtr hAccessor, [In] IntPtr pData);
	[MethodImpl(MethodImplOptions.PreserveSig)]
	int Commit(bool fDone);
}
