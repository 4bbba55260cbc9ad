namespace WelreRio.SqlServer.SSIS;

using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

/// <summary>
/// A proprietary SQL Server COM interface responsible for working with RowSets, positions, and other concepts 
/// </summary>
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[Guid("5CF4CA13-EF21-11D0-97E7-00C04FC2AD98")]
[SuppressUnmanagedCodeSecurity]
[ComImport]
interface IRowsetFastLoad
{
    /// <summary>
    /// pData has to match the layout of the accessor used for the insert.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [PreserveSig]
    int InsertRow([In] IntPtr hChapter, [In] IntPtr pData);

    /// <summary>
    /// Passing true finishes the load. Passing false commits the rows so far and allows more
    /// inserts.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [PreserveSig]
    int Commit(bool fDone);
}
