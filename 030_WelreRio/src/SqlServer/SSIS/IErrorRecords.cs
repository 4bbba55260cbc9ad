/*
 * Walks the records of a COM error object. It counts them, fetches each one's IErrorInfo by record
 * number and locale id, and asks for an ISQLErrorInfo as a custom object.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace WelreRio.SqlServer.SSIS;

[ComImport]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[Guid("0c733a67-2a1c-11ce-ade5-00aa0044773d")]
[SuppressUnmanagedCodeSecurity]
internal interface IErrorRecords
{
	/// <summary>
	/// Unused slots stay declared because declaration order sets the vtable layout.
	/// </summary>
	[Obsolete("not used", true)]
	void AddErrorRecord();
	[Obsolete("not used", true)]
	void GetBasicErrorInfo();
	[MethodImpl(MethodImplOptions.PreserveSig)]
	int GetCustomErrorObject([In] int ulRecordNum, [In] ref Guid riid, [MarshalAs(UnmanagedType.Interface)] out ISQLErrorInfo ppObject);
	[return: MarshalAs(UnmanagedType.Interface)]
	IErrorInfo GetErrorInfo([In] int ulRecordNum, [In] int lcid);
	[Obsolete("not used", true)]
	void GetErrorParameters();
	int GetRecordCount();
}
