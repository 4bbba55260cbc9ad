namespace WelreRio.SqlServer.SSIS;

using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security;

/// <summary>
/// This COM interface is used to be able to create or open a Rowset 
/// </summary>
[Guid("0C733A69-2A1C-11CE-ADE5-00AA0044773D")]
[ComImport]
[SuppressUnmanagedCodeSecurity]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
interface IOpenRowset
{
    /// <summary>
    /// Opens a rowset on the table named by pTableID. A negative return value is a failure HRESULT,
    /// and ppRowset cannot be relied on in that case.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [PreserveSig]
    int OpenRowset(
       [In] IntPtr pUnkOuter,
       [In] tagDBID pTableID,
       [In] IntPtr pIndexID,
       [In] ref Guid riid,
       [In] int cPropertySets,
       [In] IntPtr rgPropertySets,
       [MarshalAs(UnmanagedType.Interface)] out object ppRowset);
}
