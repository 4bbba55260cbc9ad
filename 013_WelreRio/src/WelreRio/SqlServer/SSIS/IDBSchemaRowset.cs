/*
 * Declares the OLE DB IDBSchemaRowset COM interface in managed code. GetRowset opens a schema
 * rowset chosen by a schema GUID and narrowed by restriction values. GetSchemas lists the schema
 * GUIDs and the restriction support a provider offers.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace WelreRio.SqlServer.SSIS
{
    [ComImport]
    [Guid("0C733A7B-2A1C-11CE-ADE5-00AA0044773D")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)] 			
    [SuppressUnmanagedCodeSecurity()]
    interface IDBSchemaRowset
    {
        /// <summary>
        /// rgRestrictions is marshalled as an array of VARIANT structs, and cRestrictions must not
        /// exceed its length.
        /// </summary>
        [PreserveSig]
        Int32 GetRowset(
            [In]	IntPtr pUnkOuter,
            [In]	ref Guid rguidSchema, 
            [In]	int cRestrictions,			
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.Struct)]
            object[] rgRestrictions,	
            [In]	ref Guid riid, 
            [In]	int cPropertySets, 
            [In]	IntPtr rgPropertySets,
            [MarshalAs(UnmanagedType.Interface)]
            [Out]	out IRowset ppRowset);		

        [PreserveSig]
        Int32 GetSchemas(
            [Out]	out	int pcSchemas, 
            [Out]	out	IntPtr prgSchemas, 
            [Out]	out	IntPtr prgRestrictionSupport);
    }
}
