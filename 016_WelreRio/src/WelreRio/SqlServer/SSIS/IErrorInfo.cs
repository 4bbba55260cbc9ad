/*
 * COM import of an error-information interface. Its methods are declared in native vtable order,
 * so none may be reordered, removed or inserted.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;


namespace WelreRio.SqlServer.SSIS
{
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[SuppressUnmanagedCodeSecurity]
	[Guid("1CF2B120-547D-101B-8E65-08002B2BD119")]
	public interface IErrorInfo
	{
		/// <summary>
		/// Placeholder that keeps its vtable slot; Obsolete with error set, so any call fails to
		/// compile.
		/// </summary>
		[Obsolete("not used", true)]
		void GetGUID();

		/// <summary>
		/// PreserveSig hands back the raw HRESULT instead of throwing, so check it before using the
		/// out string.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetSource([MarshalAs(UnmanagedType.BStr)] out string pBstrSource);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetDescription([MarshalAs(UnmanagedType.BStr)] out string pBstrDescription);
	}
}
