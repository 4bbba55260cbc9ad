/*
 * Managed import of the OLE DB IColumnsRowset COM interface under its fixed IID; member order must
 * match the native vtable.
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
    [Guid( "0C733A10-2A1C-11CE-ADE5-00AA0044773D" )]
    [SuppressUnmanagedCodeSecurity]
    interface IColumnsRowset
    {
        /// <summary>
        /// With PreserveSig the raw HRESULT comes back as Int32 instead of an exception, so callers
        /// must check it: negative values mean failure.
        /// </summary>
        [MethodImpl( MethodImplOptions.PreserveSig )]
        Int32  GetAvailableColumns( out IntPtr pcOptColumns, out IntPtr prgOptColumns );
        [MethodImpl( MethodImplOptions.PreserveSig )]
        Int32  GetColumnsRowset([In] IntPtr pIUnkOuter, [In] IntPtr rgOptColumns, [In] SafeHandle handle, [In] ref Guid riid, [In] Int32 cOptColumns, [In] IntPtr rgOptColumnsSchema, [MarshalAs( UnmanagedType.Interface )] out IRowset ppColRowset );
    } ;
}
