using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS;

/// <summary>
/// Tells whether riid reports rich errors through IErrorInfo.
/// </summary>
[ComImport]
[Guid("DF0B3D60-548F-101B-8E65-08002B2BD119")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface ISupportErrorInfo
{
	/// <summary>
	/// PreserveSig keeps the native signature, so the HRESULT is returned as is.
	/// </summary>
	[PreserveSig]
	int InterfaceSupportsErrorInfo([In] ref Guid riid);
}
