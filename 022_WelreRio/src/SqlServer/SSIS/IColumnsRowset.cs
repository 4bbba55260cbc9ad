namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security;

    /// <summary>
    /// Valid Interface IDs: IID_IColumnsRowset.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("0C733A10-2A1C-11CE-ADE5-00AA0044773D")]
    [SuppressUnmanagedCodeSecurity]
    internal interface IColumnsRowset
    {
        /// <summary>
        /// Description: Retrieves property information this data source object’s columns rowset.
        /// </summary>
        /// <param name="pcOptColumns">Storage location for the count of the values in the *prgOptColumns array.</param>
        /// <param name="prgOptColumns">Address of pointer variable that points to a zero- terminated array of property IDs.</param>
        /// <returns>S_OK: Method successfully retrieved the list of optional columns.</returns>
        [PreserveSig]
        int GetAvailableColumns(out nint pcOptColumns, out nint prgOptColumns);

        /// <summary>
        /// Description: Acquires a new IColumnsRowset object that contains a restricted list of columns from this data source object’s columns rowset.
        /// </summary>
        /// <param name="pUnkOuter">Address of controlling IUnknown interface for aggregation.</param>
        /// <param name="cOptColumns">Count of DBIDs in the rgOptColumns array.</param>
        /// <param name="rgOptColumns">Optional pointer to an array of DBIDs that identify the columns to be included in the new columns rowset.</param>
        /// <param name="riid">The identifier of the requested interface.</param>
        /// <param name="cPropertySets">Count of DBPROPSET structures in the rgPropertySets array.</param>
        /// <param name="rgPropertySets">Optional pointer to an array of DBPROPSET structures. Each structure identifies a property set.</param>
        /// <param name="ppColRowset">Address of output pointer variable that receives the interface pointer requested in riid.</param>
        /// <returns>S_OK: rgPropertySets parameter contains the property sets along with property identifiers and values that control rowset configuration.</returns>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetColumnsRowset(
            nint pUnkOuter,
            nint cOptColumns,
            [In] SafeHandle rgOptColumns,
            [In] ref Guid riid,
            [MarshalAs(UnmanagedType.I4)] int cPropertySets,
            nint rgPropertySets,
            [MarshalAs(UnmanagedType.Interface)] out IRowset ppColRowset);
    }
}
