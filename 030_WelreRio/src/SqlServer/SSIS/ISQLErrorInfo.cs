/*
 * Without PreserveSig, the int result is filled from the native method's trailing out parameter,
 * and a failing HRESULT turns into an exception.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace WelreRio.SqlServer.SSIS;

[ComImport]
[Guid("0c733a74-2a1c-11ce-ade5-00aa0044773d")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[SuppressUnmanagedCodeSecurity]
internal interface ISQLErrorInfo
{
	[return: MarshalAs(UnmanagedType.I4)]
	int GetSQLInfo([MarshalAs(UnmanagedType.BStr)] out string pbstrSQLInfoMessage);
}
