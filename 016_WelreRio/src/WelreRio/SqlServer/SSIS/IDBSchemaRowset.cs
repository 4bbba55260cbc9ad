/*
 * Imports the OLE DB IDBSchemaRowset COM interface under its fixed IID. GetRowset returns, as an
 * IRowset, a schema rowset chosen by a schema Guid and restriction values. GetSchemas reports the
 * supported schemas and restrictions through native pointers.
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
    [Guid( "0C733A7B-2A1C-11CE-ADE5-00AA0044773D" )]
    [SuppressUnmanagedCodeSecurity]
    interface IDBSchemaRowset
    {
        /// <summary>
        /// PreserveSig returns the raw HRESULT; cRestrictions gives the number of entries in
        /// pRestrictions.
        /// </summary>
        [MethodImpl( MethodImplOptions.PreserveSig )]
        Int32  GetRowset([In] IntPtr pUnknownOuter, [In] ref Guid rSchemaNum, [In] Int32 cRestrictions, [In, MarshalAs( UnmanagedType.LPArray )] object[] pRestrictions, [In] ref Guid riid, [In] Int32 cPropertySets, [In] IntPtr rgPropertySets, [MarshalAs( UnmanagedType.Interface )] out IRowset ppRowset );
        [MethodImpl( MethodImplOptions.PreserveSig )]
        Int32   GetSchemas( out Int32 pcSchemas, out IntPtr prgSchemas, out IntPtr prgRestrictionsSupported );
    } ;
}
