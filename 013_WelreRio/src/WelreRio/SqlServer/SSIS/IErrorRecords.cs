/*
 * Imports two OLE DB error interfaces: IErrorRecords counts and indexes error records, and
 * ISQLErrorInfo, fetched per record, gives a SQL state string and a native error number.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace WelreRio.SqlServer.SSIS
{
	// COM Interface ISQLErrorInfo (IID_ISQLErrorInfo)
	[ComImport, SuppressUnmanagedCodeSecurity, Guid("0C733A74-2A1C-11CE-ADE5-00AA0044773D"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	interface ISQLErrorInfo
	{
		/// <summary>
		/// Without PreserveSig, a failing HRESULT becomes an exception and the trailing native out
		/// value becomes this int return.
		/// </summary>
		[return : MarshalAs(UnmanagedType.I4)]
		int GetSQLInfo([MarshalAs(UnmanagedType.BStr)] out string p0);
	}

	// COM Interface IErrorRecords (IID_IErrorRecords)
	[ComImport, SuppressUnmanagedCodeSecurity, Guid("0C733A67-2A1C-11CE-ADE5-00AA0044773D"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	interface IErrorRecords
	{
		/// <summary>
		/// Placeholders like this keep later methods on their vtable slots; calls to them fail to
		/// compile.
		/// </summary>
		[System.Obsolete("not used", true)]
		void AddErrorRecord();

		[System.Obsolete("not used", true)]
		void GetBasicErrorInfo();

		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetCustomErrorObject([In] int p0, [In] ref Guid p1, [MarshalAs(UnmanagedType.Interface)] out ISQLErrorInfo p2);

		[return: MarshalAs(UnmanagedType.Interface)]
		IErrorInfo GetErrorInfo([In] int p0, [In] int p1);

		[System.Obsolete("not used", true)]
		void GetErrorParameters();

		int GetRecordCount();
	}
}
