/*
 * Exposes two properties to COM: a link string marshaled as BSTR and a components object passed as
 * a bare IUnknown.
 */
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[ComVisible(true)]
	[Guid("AAA4370A-0449-4B61-ACEB-C7CC1706B4DF")]
	public interface IDataFlowTaskPlus
	{
		string DataFlowLink { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }
		object DynamicComponents { [return: MarshalAs(UnmanagedType.IUnknown)] get; [param: In, MarshalAs(UnmanagedType.IUnknown)] set; }
	}
}
