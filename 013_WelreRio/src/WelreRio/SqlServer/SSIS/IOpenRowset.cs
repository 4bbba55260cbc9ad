/*
 * Imports the OLE DB interface that opens a rowset on a table named by a tagDBID.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace WelreRio.SqlServer.SSIS
{
	// COM Interface IOpenRowset (IID_IOpenRowset)
	[ComImport, SuppressUnmanagedCodeSecurity, Guid("0C733A69-2A1C-11CE-ADE5-00AA0044773D"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	interface IOpenRowset
	{
		/// <summary>
		/// Returns the raw HRESULT instead of throwing; the opened rowset arrives as an untyped
		/// object.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int OpenRowset([In] nint p0, [In] tagDBID p1, [In] nint p2, [In] ref System.Guid p3, [In] int p4, [In] nint p5, [MarshalAs(UnmanagedType.Interface)] out object p6);
	}
}
