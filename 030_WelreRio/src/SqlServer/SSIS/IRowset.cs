/*
 * Reads rows from a native rowset. GetNextRows fetches row handles, GetData copies a row through
 * an accessor into a caller buffer, and ReleaseRows frees the handles.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace WelreRio.SqlServer.SSIS;

[ComImport]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[Guid("0c733a7c-2a1c-11ce-ade5-00aa0044773d")]
[SuppressUnmanagedCodeSecurity]
internal interface IRowset
{
	[Obsolete("not used", true)]
	void AddRefRows();
	[MethodImpl(MethodImplOptions.PreserveSig)]
	int GetData([In] IntPtr hRow, [In] IntPtr hAccessor, [In] IntPtr pData);
	/// <summary>
	/// PreserveSig keeps success codes such as end of rowset visible to the caller, since no
	/// exception marks them.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig)]
	int GetNextRows([In] IntPtr hChapter, [In] IntPtr lRowsOffset, [In] IntPtr cRows, out IntPtr pcRowsObtained, [In] ref IntPtr prghRows);
	[MethodImpl(MethodImplOptions.PreserveSig)]
	int ReleaseRows([In] IntPtr cRows, [In] SafeHandle rghRows, [In] IntPtr rgRefCounts, [In] IntPtr rgRowStatus, [In] IntPtr pcRowsObtained);
	[Obsolete("not used", true)]
	void RestartPosition();
}
