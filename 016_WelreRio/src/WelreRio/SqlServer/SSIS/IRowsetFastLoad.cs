/*
 * COM import of a bulk-insert interface with two calls: InsertRow takes raw pointers, and Commit
 * takes a done flag.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security;


namespace WelreRio.SqlServer.SSIS
{
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[SuppressUnmanagedCodeSecurity]
	[Guid("5CF4CA13-EF21-11D0-97E7-00C04FC2AD98")]
	internal interface IRowsetFastLoad
	{
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int InsertRow([In] IntPtr pUnkOuter, [In] IntPtr data);

		/// <summary>
		/// By default the bool marshals as a 4-byte Win32 BOOL; PreserveSig returns the HRESULT.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int Commit(bool done);
	}
}
