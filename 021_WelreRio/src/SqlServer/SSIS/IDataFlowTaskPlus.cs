using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Security.Permissions;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// COM-visible contract; the Guid must stay fixed or registered COM clients lose the interface.
    /// </summary>
    [Guid("C6C4ABA7-FDCC-4409-B839-B76370C22D17")]
    [ComVisible(true)]
    public interface IDataFlowTaskPlus
    {
        /// <summary>
        /// Strings cross the COM boundary as BSTR in both directions.
        /// </summary>
        string DataFlowLink { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr)] [param: In] set; }
        /// <summary>
        /// Passed as a bare IUnknown, so callers must query for the interface they need.
        /// </summary>
        object DynamicComponents { [return: MarshalAs(UnmanagedType.IUnknown)] get; [param: MarshalAs(UnmanagedType.IUnknown)] [param: In] set; }
    }

    /// <summary>
    /// Managed view of the COM IErrorInfo interface; the methods must stay in vtable order, and
    /// obsolete placeholders only hold their slots.
    /// </summary>
    [ComImport]
    [SecurityPermission(SecurityAction.InheritanceDemand, UnmanagedCode = true)]
    [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
    [SuppressUnmanagedCodeSecurity]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("1CF2B120-547D-101B-8E65-08002B2BD119")]
    public interface IErrorInfo
    {
        /// <summary>
        /// Method placeholder.
        /// </summary>
        [Obsolete("not used", true)]
        void GetGUID();

        /// <summary>
        /// Gets the source of the error.
        /// </summary>
        /// <param name="pBstrSource">Out parameter</param>
        [PreserveSig]
        int GetSource([MarshalAs(UnmanagedType.BStr)]out string pBstrSource);

        /// <summary>
        /// Gets the description of the error.
        /// </summary>
        /// <param name="pBstrDescription">Out parameter</param>
        [PreserveSig]
        int GetDescription([MarshalAs(UnmanagedType.BStr)]out string pBstrDescription);
    }

    /// <summary>
    /// OLE DB error records interface; method order matches the native vtable, so placeholders must
    /// not be removed or reordered.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("0C733A67-2A1C-11CE-ADE5-00AA0044773D")]
    [SecurityPermission(SecurityAction.InheritanceDemand, UnmanagedCode = true)]
    [SuppressUnmanagedCodeSecurity]
    [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
    internal interface IErrorRecords
    {
        /// <summary>
        /// Method placeholder.
        /// </summary>
        [Obsolete("not used", true)]
        void AddErrorRecord();

        /// <summary>
        /// Method placeholder.
        /// </summary>
        [Obsolete("not used", true)]
        void GetBasicErrorInfo();

        /// <summary>
        /// Method to get the custom error object.
        /// </summary>
        /// <param name="ulRecordNum">Error Record Number</param>
        /// <param name="riid">ISQLErrorInfo interface Id</param>
        /// <param name="ppObject">Out parameter, Interface pointer
        /// to the ISQLErrorInfo interface.</param>
        [PreserveSig]
        int GetCustomErrorObject([In] int ulRecordNum, [In] ref System.Guid riid, [MarshalAs(UnmanagedType.Interface)]out ISQLErrorInfo ppObject);

        /// <summary>
        ///  Method to get error information.
        /// </summary>
        /// <param name="ulRecordNum">Error Record Number</param>
        /// <param name="lcid"> The locale in which any error lookup text 
        /// or error parameter insertions should be formatted. Use LCID 
        /// for English. Others could be used but might give inconsistent results, 
        /// for they require user-defined language packages.</param>
        /// <returns>IErrorInfo object, could be null. IErrorInfo interface 
        /// returns information about the native error.</returns>
        [return: MarshalAs(UnmanagedType.Interface)]
        IErrorInfo GetErrorInfo([In] int ulRecordNum, [In] int lcid);

        /// <summary>
        /// Function placeholder.
        /// </summary>
        [Obsolete("not used", true)]
        void GetErrorParameters();

        /// <summary>
        /// Gets the number of Error Records.
        /// </summary>
        int GetRecordCount();
    }
}
