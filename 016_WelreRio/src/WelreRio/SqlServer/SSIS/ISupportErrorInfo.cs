/*
 * COM import that asks whether the interface given by the IID supports error info; PreserveSig
 * returns the raw HRESULT.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;


namespace WelreRio.SqlServer.SSIS
{
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("DF0B3D60-548F-101B-8E65-08002B2BD119")]
	internal interface ISupportErrorInfo
	{
		[PreserveSig]
		int InterfaceSupportsErrorInfo([In] ref Guid riid);
	}
}
