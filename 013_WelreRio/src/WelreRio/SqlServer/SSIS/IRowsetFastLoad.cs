/*
 * Imports the OLE DB fast-load interface: InsertRow adds a row from native accessor and data
 * pointers, and Commit flushes inserted rows; both return raw HRESULTs.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace WelreRio.SqlServer.SSIS
{
	// COM Interface IRowsetFastLoad (IID_IRowsetFastLoad)
	[ComImport, SuppressUnmanagedCodeSecurity, Guid("5CF4CA13-EF21-11D0-97E7-00C04FC2AD98"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	interface IRowsetFastLoad
	{
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int InsertRow([In] nint p0, [In] nint p1);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		int Commit(bool p0);
	}
}
