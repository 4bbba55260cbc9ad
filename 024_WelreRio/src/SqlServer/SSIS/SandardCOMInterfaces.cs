/*
 * Imports native OLE DB and COM error interfaces so that managed code can open rowsets, read and
 * fast-load rows, and read error records. Each Guid must equal the native interface id. Because
 * every interface here is IUnknown-based, methods bind by vtable position, so their declaration
 * order must match the native order. Members marked Obsolete with the error flag only hold vtable
 * slots so that later methods land in the right place, and any call to them fails to compile.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    [SuppressUnmanagedCodeSecurity]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    [Guid("0C733A74-2A1C-11CE-ADE5-00AA0044773D")]
    internal interface ISQLErrorInfo
    {
        [return: MarshalAs(UnmanagedType.I4)]
        int GetSQLInfo([MarshalAs(UnmanagedType.BStr)] out string p0);
    }

    [SuppressUnmanagedCodeSecurity]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    [Guid("0C733A69-2A1C-11CE-ADE5-00AA0044773D")]
    internal interface IOpenRowset
    {
        /// <summary>
        /// PreserveSig returns the native HRESULT as an int instead of throwing, so callers must
        /// check it themselves; the same holds for every PreserveSig member here.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int OpenRowset([In] IntPtr p0, [In] tagDBID p1, [In] IntPtr p2, [In] ref Guid p3, [In] int p4, [In] IntPtr p5, [MarshalAs(UnmanagedType.Interface)] out object p6);
    }

    [SuppressUnmanagedCodeSecurity]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    [Guid("0C733A7C-2A1C-11CE-ADE5-00AA0044773D")]
    internal interface IRowset
    {
        [Obsolete("not used", true)]
        void AddRefRows();

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetData([In] IntPtr p0, [In] IntPtr p1, [In] IntPtr p2);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetNextRows([In] IntPtr p0, [In] IntPtr p1, [In] IntPtr p2, out IntPtr p3, [In] ref IntPtr p4);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int ReleaseRows([In] IntPtr p0, [In] SafeHandle p1, [In] IntPtr p2, [In] IntPtr p3, [In] IntPtr p4);

        [Obsolete("not used", true)]
        void RestartPosition();
    }

    [SuppressUnmanagedCodeSecurity]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    [Guid("5CF4CA13-EF21-11D0-97E7-00C04FC2AD98")]
    internal interface IRowsetFastLoad
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int InsertRow([In] IntPtr p0, [In] IntPtr p1);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Commit(bool p0);
    }

    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    [Guid("DF0B3D60-548F-101B-8E65-08002B2BD119")]
    internal interface ISupportErrorInfo
    {
        int InterfaceSupportsErrorInfo([In] ref Guid p0);
    }


    /// <summary>
    /// Public, unlike the other imports here, so code outside this assembly can receive it from
    /// IErrorRecords.GetErrorInfo.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("1CF2B120-547D-101B-8E65-08002B2BD119")]
    [SuppressUnmanagedCodeSecurity]
    [ComImport]
    public interface IErrorInfo
    {
        [Obsolete("not used", true)]
        void GetGUID();

        [PreserveSig]
        int GetSource([MarshalAs(UnmanagedType.BStr)] out string pBstrSource);

        [PreserveSig]
        int GetDescription([MarshalAs(UnmanagedType.BStr)] out string pBstrDescription);
    }

    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    [Guid("0C733A67-2A1C-11CE-ADE5-00AA0044773D")]
    [SuppressUnmanagedCodeSecurity]
    internal interface IErrorRecords
    {
        [Obsolete("not used", true)]
        void AddErrorRecord();

        [Obsolete("not used", true)]
        void GetBasicErrorInfo();

        /// <summary>
        /// Returns an HRESULT, and the ISQLErrorInfo out value is only meaningful when that HRESULT
        /// reports success.
        /// </summary>
        [PreserveSig]
        int GetCustomErrorObject([In] int p0, [In] ref Guid p1,
            [MarshalAs(UnmanagedType.Interface)] out ISQLErrorInfo p2);

        /// <summary>
        /// Without PreserveSig, a failing HRESULT is thrown as an exception and the interface comes
        /// back as the return value; GetRecordCount below behaves the same way.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        IErrorInfo GetErrorInfo([In] int p0, [In] int p1);

        [Obsolete("not used", true)]
        void GetErrorParameters();

        int GetRecordCount();
    }
}
