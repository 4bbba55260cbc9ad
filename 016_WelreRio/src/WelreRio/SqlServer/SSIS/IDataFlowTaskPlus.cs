/*
 * COM-visible contract with two properties, both exposed under a fixed interface GUID.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[ComVisible(true)]
	[Guid("7E857820-5038-45C9-9292-5DBD586D39DB")]
	public interface IDataFlowTaskPlus
	{
		/// <summary>
		/// Marshaled as a BSTR in both directions.
		/// </summary>
		string DataFlowLink { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr), In] set; }

		/// <summary>
		/// Marshaled as a bare IUnknown, so COM callers must query it for any richer interface.
		/// </summary>
		object DynamicComponents { [return: MarshalAs(UnmanagedType.IUnknown)] get; [param: MarshalAs(UnmanagedType.IUnknown), In] set; }
	}
}
