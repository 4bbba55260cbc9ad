/*
 * COM import that returns SQL-specific error text for one error record.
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
	[Guid("0C733A74-2A1C-11CE-ADE5-00AA0044773D")]
	internal interface ISQLErrorInfo
	{
		/// <summary>
		/// Not PreserveSig, so a failing HRESULT throws and the int is the native trailing out
		/// parameter; the message arrives as a BSTR.
		/// </summary>
		[return: MarshalAs(UnmanagedType.I4)]
		int GetSQLInfo([MarshalAs(UnmanagedType.BStr)] out string pbstrSQLInfoMessage);
	}
}
