namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security;

    /// <summary>
    /// Valid Interface IDs: IID_IDBSchemaRowset.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("0C733A7B-2A1C-11CE-ADE5-00AA0044773D")]
    [SuppressUnmanagedCodeSecurity]
    internal interface IDBSchemaRowset
    {
        /// <summary>
        /// Description: Returns a rowset that consists of information requested for any number of schemas.
        /// </summary>
        /// <param name="pUnkOuter"> Address of controlling IUnknown interface for aggregation.</param>
        /// <param name="rguidSchema">Pointer to the GUID that identifies the schema rowset reported on.</param>
        /// <param name="cRestrictions">Specifies the number of restriction values being given for the schema rowset identified by *pguidSchema.</param>
        /// <param name="rgRestrictions">Optional pointer to an array of VARIANTs containing restrictions.</param>
        /// <param name="riid">The identifier of the requested interface.</param>
        /// <param name="cPropertySets">Count of DBPROPSET structures in the rgPropertySets array.</param>
        /// <param name="rgPropertySets">Optional pointer to an array of DBPROPSET structures. Each structure identifies a property set.</param>
        /// <param name="ppRowset">Address of output pointer variable that receives the interface pointer requested in riid.</param>
        /// <returns>S_OK: rgPropertySets parameter contains the property sets along with property identifiers and values that control rowset configuration.</returns>
        [PreserveSig]
        int GetRowset(
            nint pUnkOuter,
            [In] ref Guid rguidSchema,
            [MarshalAs(UnmanagedType.I4)] int cRestrictions,
            [In, MarshalAs(UnmanagedType.LPArray)] object[] rgRestrictions,
            [In] ref Guid riid,
            [MarshalAs(UnmanagedType.I4)] int cPropertySets,
            nint rgPropertySets,
            [MarshalAs(UnmanagedType.Interface)] out IRowset ppRowset);

        /// <summary>
        /// Description: Gets a list of all supported schema rowsets.
        /// </summary>
        /// <param name="pcSchemas">Storage location for count of values in *prgSchemas array.</param>
        /// <param name="prgSchemas">Address of pointer variable that points to a zero-terminated array of GUIDs each of which identifies a schema.</param>
        /// <param name="prgRestrictionSupport">Address of pointer variable that points to an array of integer values each of which contains a bitmask defining possible restrictions for the corresponding schema in prgSchemas array.</param>
        /// <returns>S_OK: A list of all supported schema rowsets was successfully retrieved.</returns>
        [PreserveSig]
        int GetSchemas(out int pcSchemas, out nint prgSchemas, out nint prgRestrictionSupport);
    }
}
