/*
 * Declares the OLE DB IColumnsRowset COM interface in managed code, used to get a rowset that
 * describes a provider's columns. Method order must match the native vtable, so reordering breaks
 * calls.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace WelreRio.SqlServer.SSIS
{
    [ComImport]
    [Guid("0C733A10-2A1C-11CE-ADE5-00AA0044773D")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)] 			
    [SuppressUnmanagedCodeSecurity()]
    interface IColumnsRowset
    {
        /// <summary>
        /// PreserveSig returns the raw HRESULT instead of throwing, so callers must check it for
        /// failure.
        /// </summary>
        [PreserveSig]
        Int32 GetAvailableColumns(
            [Out]	out	IntPtr cOptColumns,			
            [Out]	out	IntPtr prgOptColumns);

        [PreserveSig]
        Int32 GetColumnsRowset(
            [In]	IntPtr pUnkOuter,	
            [In]	IntPtr cOptColumns,	
            [In]	SafeHandle prgOptColumns,		
            [In]	ref Guid riid, 
            [In]	int cPropertySets, 
            [In]	IntPtr rgPropertySets,		
            [MarshalAs(UnmanagedType.Interface)]
            [Out]	out	IRowset ppColRowset);
    }
}
