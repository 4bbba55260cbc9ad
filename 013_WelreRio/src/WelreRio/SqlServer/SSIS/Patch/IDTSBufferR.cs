/*
 * Exposes a native data-flow buffer as a COM-imported interface with a fixed interface ID. Callers
 * reach its rows, columns, status flags, BLOB data and raw memory through integer row and column
 * handles. The runtime calls each member through its slot in declaration order, so member order
 * and signatures must match the native layout exactly, even for members no caller uses. No member
 * sets PreserveSig, so a failing HRESULT is raised as an exception instead of being returned.
 * Several members take raw pointers that the caller allocates and must keep pinned for the call.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS.Patch
{
    /// <summary>
    /// InterfaceType(1) is InterfaceIsIUnknown, so the slots follow IUnknown's three with no
    /// IDispatch members. The Guid is the interface ID queried when a COM object is cast to this
    /// type, and the cast throws InvalidCastException if the object lacks it.
    /// </summary>
    [Guid("C52D4833-C82E-4853-B88B-6B523AEE7735"), InterfaceType(1), ComConversionLoss]
    [ComImport]
    interface IDTSBufferR
    {
        /// <summary>
        /// First slot after IUnknown's; inserting, removing or reordering any member below shifts
        /// every later call onto the wrong native method.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void DirectRow([In, ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HROW")] int hSrcRow, [In] int hpDestBuffer);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void MoveRow([In, ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HROW")] int hSourceRow, [In, ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HROW")] int hDestinationRow);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SwapRows([In, ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HROW")] int hSourceRow, [In, ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HROW")] int hOtherRow);
        /// <summary>
        /// This GetType returns the buffer type handle as an int and is unrelated to
        /// object.GetType.
        /// </summary>
        [return: ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HBUFFERTYPE")]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int GetType();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void LockData();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void UnlockData();
        [MethodImpl(MethodImplOptions.InternalCall)]
        uint GetRowCount();
        [MethodImpl(MethodImplOptions.InternalCall)]
        uint GetColumnCount();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetColumnInfo([In, ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HCOL")] int hCol, [In, Out, ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_BUFFCOL")] ref DTP_BUFFCOL pBufferCol);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetBoundaryInfo(out uint plFirstRow, out uint plLastRow);
        /// <summary>
        /// The int result is the new row handle, which interop maps from the native method's final
        /// out value because PreserveSig is not set.
        /// </summary>
        [return: ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HROW")]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int AddRow([In, Out] IntPtr phRow);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void RemoveRow([In, ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HROW")] int hRow);
        [return: ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HBUFFER")]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int GetID();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDTSBufferManager100 GetManager();
        /// <summary>
        /// pvSource must point at caller-owned memory sized for the column's data type and kept
        /// pinned, for example with fixed or stackalloc, until the call returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        unsafe void GetData([In, ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HROW")] int hRow, [In, ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HCOL")] int iCol, void* pvSource);
        [MethodImpl(MethodImplOptions.InternalCall)]
        DTP_VARIANT GetDataByRef([In, ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HROW")] int hRow, [In, ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HCOL")] int iCol);
        /// <summary>
        /// var is read as a DTP_VARIANT, as its alias states, and must stay pinned until the call
        /// returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        unsafe void SetData([In, ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HROW")] int hRow, [In, ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HCOL")] int iCol, [In, ComAliasName("Microsoft.SqlServer.Dts.Runtime.Wrapper.PDTP_VARIANT")] void* var);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetBLOBLength([In, ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HROW")] int hRow, [In, ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HCOL")] int iCol, out uint pulNumBytes);
        /// <summary>
        /// Passing ref data[0] sends the address of the array's first byte, so for a 100-byte array
        /// the call is AddBLOBData(row, col, ref data[0], 100). An empty array cannot be passed
        /// this way, because data[0] throws IndexOutOfRangeException.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void AddBLOBData([In, ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HROW")] int hRow, [In, ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HCOL")] int iCol, [In] ref byte pDataBuffer, [In] uint ulData);
        /// <summary>
        /// Reads from ulBlobOffset into pbDest, which must hold at least ulBytesToRead bytes. Take
        /// ulActualBytesRead, not the requested size, as the count copied.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        unsafe void GetBLOBData([In, ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HROW")] int hRow, [In, ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HCOL")] int iCol, [In] uint ulBlobOffset, [In] byte* pbDest, [In] uint ulBytesToRead, out uint ulActualBytesRead);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IStream GetBLOBStream([In, ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HROW")] int hRow, [In, ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HCOL")] int iCol);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetBLOBFromStream([In, ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HROW")] int hRow, [In, ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HCOL")] int iCol, [In, MarshalAs(UnmanagedType.Interface)] ISequentialStream pstm);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ResetBLOBData([In, ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HROW")] int hRow, [In, ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HCOL")] int iCol);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetBLOBFromObject([In, ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HROW")] int hRow, [In, ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HCOL")] int iCol, [In, MarshalAs(UnmanagedType.Interface)] IDTSBLOBObject100 pBlobObject);
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        IDTSBLOBObject100 GetBLOBObject([In, ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HROW")] int hRow, [In, ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HCOL")] int iCol);
        /// <summary>
        /// The answer comes back through the ref bool, not a return value, so pass a variable and
        /// read it after the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void IsNull([In, ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HROW")] int hRow, [In, ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HCOL")] int iCol, [In, Out] ref bool bIsNull);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetStatus([In, ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HROW")] int hRow, [In, ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HCOL")] int iCol, [In] uint uiStatus);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetStatus([In, ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HROW")] int hRow, [In, ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HCOL")] int iCol, out uint puiStatus);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void PrepareDataStatusForInsert([In, ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HROW")] int hRow);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetEndOfRowset();
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool IsEndOfRowset();
        /// <summary>
        /// Returns the stock IDTSBuffer100 interface, not this one, so cast the result again to
        /// reach these members.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDTSBuffer100 Clone([In, MarshalAs(UnmanagedType.Interface)] IDTSComponentMetaData100 pMetadata);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetRowDataBytes([In, ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HROW")] int hRow, out int plRowSize, [Out] IntPtr pRawData);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetRowStarts([In] uint cFlatRows, [Out] IntPtr pulFirstRowAddress);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void DirectErrorRow([ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HROW")] int hSrcRow, int lErrOutputID, int lErrorCode, int lErrorColumn);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetErrorInfo([ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HROW")] int hRow, int lErrOutputID, int lErrorCode, int lErrorColumn);
        /// <summary>
        /// Declaration order must match the native layout up to and including this final slot.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        IntPtr GetFlatMemory();
    }
}
