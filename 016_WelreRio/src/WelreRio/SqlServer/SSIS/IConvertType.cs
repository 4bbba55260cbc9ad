/*
 * Imports OLE DB IConvertType. CanConvert asks whether a value can be converted between two DBTYPE
 * codes, and PreserveSig makes it return the HRESULT rather than throw.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using System.Security;
    using system = System;

    [ComImport]
    [InterfaceType( ComInterfaceType.InterfaceIsIUnknown )]
    [Guid( "0C733A88-2A1C-11CE-ADE5-00AA0044773D" )]
    [SuppressUnmanagedCodeSecurity]
    interface IConvertType
    {
        [MethodImpl( MethodImplOptions.PreserveSig )]
        Int32   CanConvert([In] Int16 wFromType, [In] Int16 wToType, [In] Int32 dwConvertFlags);
    } ;
}
