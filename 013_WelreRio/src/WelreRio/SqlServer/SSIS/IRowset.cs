/*
 * Imports the OLE DB rowset interface for fetching row handles, reading row data and releasing
 * handles; only these three calls are usable.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace WelreRio.SqlServer.SSIS
{
	// COM Interface IRowset (IID_IRowset)
	[ComImport, SuppressUnmanagedCodeSecurity, Guid("0C733A7C-2A1C-11CE-ADE5-00AA0044773D"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	interface IRowset
	{
		/// <summary>
		/// Stubs marked obsolete with error hold their vtable slots so the usable methods land at
		/// the right offsets.
		/// </summary>
		[System.Obsolete("not used", true)]
		void AddRefRows();

		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetData([In] nint p0, [In] nint p1, [In] nint p2);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetNextRows([In] nint p0, [In] nint p1, [In] nint p2, out nint p3, [In] ref nint p4);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		int ReleaseRows([In] nint p0, [In] System.Runtime.InteropServices.SafeHandle p1, [In] nint p2, [In] nint p3, [In] nint p4);

		[System.Obsolete("not used", true)]
		void RestartPosition();
	}
}
