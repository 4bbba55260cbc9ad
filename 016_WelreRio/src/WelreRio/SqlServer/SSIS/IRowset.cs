/*
 * COM import of a row-fetching interface in native vtable order. The Obsolete placeholders, with
 * error set, hold the unused slots so that the used methods keep their offsets.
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
	[Guid("0C733A7C-2A1C-11CE-ADE5-00AA0044773D")]
	internal interface IRowset
	{
		[Obsolete("not used", true)]
		void AddRefRows();
		/// <summary>
		/// PreserveSig on each used method: the HRESULT comes back as the int and must be checked.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetData([In] IntPtr hRow, [In] IntPtr hAccessor, [In] IntPtr pDstBuffer);
		/// <summary>
		/// Offsets and counts are IntPtr, so they are pointer-sized in both 32-bit and 64-bit
		/// processes. prghRows is passed by reference to receive the row-handle array pointer.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetNextRows([In] IntPtr hReserved, [In] IntPtr lRowsOffset, [In] IntPtr cRows, out IntPtr pcRowResults, [In] ref IntPtr prghRows);
		/// <summary>
		/// The row handles go in as a SafeHandle, while the other arrays are raw pointers.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int ReleaseRows([In] IntPtr cRows, [In] SafeHandle rghRows, [In] IntPtr rgRowOptions, [In] IntPtr pcRowsObtained, [In] IntPtr rgRowStatus);
		[Obsolete("not used", true)]
		void RestartPosition();
	}
}
