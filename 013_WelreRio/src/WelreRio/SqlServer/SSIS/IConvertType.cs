/*
 * Declares the OLE DB IConvertType COM interface in managed code. CanConvert asks a provider
 * whether it can convert between two type codes, and it returns the raw HRESULT.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace WelreRio.SqlServer.SSIS
{
    [ComImport]
	[Guid("0C733A88-2A1C-11CE-ADE5-00AA0044773D")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)] 			
	[SuppressUnmanagedCodeSecurity()]
	interface IConvertType
	{
		[PreserveSig]
        int CanConvert(
            [In] short wFromType,
            [In] short wToType,
            [In] int dwConvertFlags);
	}
}
