/*
 * COM import of an error-record collection, declared in vtable order; the Obsolete placeholders
 * hold the slots that are not used.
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
	[Guid("0C733A67-2A1C-11CE-ADE5-00AA0044773D")]
	internal interface IErrorRecords
	{
		[Obsolete("not used", true)]
		void AddErrorRecord();

		[Obsolete("not used", true)]
		void GetBasicErrorInfo();

		/// <summary>
		/// PreserveSig: the HRESULT comes back as the int, and the caller checks it before using
		/// ppObject.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetCustomErrorObject([In] int index, [In] ref Guid riid, [MarshalAs(UnmanagedType.Interface)] out ISQLErrorInfo ppObject);

		/// <summary>
		/// No PreserveSig here, so the runtime turns a failing HRESULT into an exception and
		/// returns the out interface as the result.
		/// </summary>
		[return: MarshalAs(UnmanagedType.Interface)]
		IErrorInfo GetErrorInfo([In] int index, [In] int lcid);

		[Obsolete("not used", true)]
		void GetErrorParameters();

		/// <summary>
		/// Also not PreserveSig: the int is the native trailing out parameter, and a failure
		/// throws.
		/// </summary>
		int GetRecordCount();
	}
}
