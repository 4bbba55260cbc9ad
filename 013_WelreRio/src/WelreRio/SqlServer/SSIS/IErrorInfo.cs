/*
 * Imports the COM error-info interface to read an error's source and description.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// COM interface IErrorInfo
	/// </summary>
	[ComImport, SuppressUnmanagedCodeSecurity, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("1CF2B120-547D-101B-8E65-08002B2BD119")]
	public interface IErrorInfo
	{
		/// <summary>
		/// Kept only to hold its vtable slot, since slots follow declaration order; calling it
		/// fails to compile.
		/// </summary>
		[System.Obsolete("not used", true)]
		void GetGUID();
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetSource([MarshalAs(UnmanagedType.BStr)] out string pBstrSource);
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int GetDescription([MarshalAs(UnmanagedType.BStr)] out string pBstrDescription);
	}
}
