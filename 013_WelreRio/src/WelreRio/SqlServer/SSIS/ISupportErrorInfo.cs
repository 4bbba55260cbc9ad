using System.Runtime.InteropServices;
using System.Security;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// PreserveSig keeps the native one-argument signature, so the HRESULT is returned as is.
	/// </summary>
	[ComImport, Guid("DF0B3D60-548F-101B-8E65-08002B2BD119"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	interface ISupportErrorInfo
	{
		/// <summary>
		/// Tells whether the interface with GUID p0 supports rich error information.
		/// </summary>
		[PreserveSig]
		int InterfaceSupportsErrorInfo([In] ref System.Guid p0);
	}
}
