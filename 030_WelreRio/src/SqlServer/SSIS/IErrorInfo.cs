/*
 * Reads a COM error's source and description as BSTR strings. PreserveSig hands back each HRESULT
 * as an int for the caller to check instead of throwing.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace WelreRio.SqlServer.SSIS;

[ComImport]
[SuppressUnmanagedCodeSecurity]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[Guid("1CF2B120-547D-101B-8E65-08002B2BD119")]
public interface IErrorInfo
{
	/// <summary>
	/// Stays declared so the later methods keep their vtable slots.
	/// </summary>
	[Obsolete("not used", true)]
	void GetGUID();
	[MethodImpl(MethodImplOptions.PreserveSig)]
	int GetSource([MarshalAs(UnmanagedType.BStr)] out string pBstrSource);
	[MethodImpl(MethodImplOptions.PreserveSig)]
	int GetDescription([MarshalAs(UnmanagedType.BStr)] out string pBstrDescription);
}
