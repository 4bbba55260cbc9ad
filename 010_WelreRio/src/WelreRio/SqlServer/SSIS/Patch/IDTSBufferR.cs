/*
 * Declares a managed view of an SSIS pipeline buffer's COM dual interface, so code holding such a
 * buffer object can cast to it and call buffer operations directly. Row, column, buffer and
 * buffer-type handles cross the boundary as plain ints. Calls are dispatched by vtable slot in
 * declaration order, so the methods must keep their order. Several members exchange raw pointers,
 * so callers supply unmanaged or pinned memory and keep it valid for the whole call.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS.Patch
{
    /// <summary>
    /// The cast from a COM object to this interface queries for this GUID, and it throws
    /// InvalidCastException if the object does not expose it. Because the interface is dual, the
    /// slots below follow the IUnknown and IDispatch entries.
    /// </summary>
    [Guid("DF81E1A6-6D91-498A-8689-0BD75916697D")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComImport]
    [ComConversionLoss]
    internal interface IDTSBufferR
    {
        /// <summary>
        /// None of these methods sets PreserveSig, so a failing HRESULT from the native side
        /// surfaces as a COMException rather than as a return value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void DirectRow([In][ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HROW")] int hRow, [In] int lOutputID);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void MoveRow([In][ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HROW")] int hFrom, [In][ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HROW")] int hTo);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SwapRows([In][ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HROW")] int hOne, [In][ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HROW")] int hOther);

        /// <summary>
        /// The `new` modifier hides object.GetType, so on a variable typed as this interface the
        /// call reaches the COM slot and returns a buffer-type handle instead of a System.Type.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HBUFFERTYPE")]
        new int GetType();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void LockData();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void UnlockData();

        [MethodImpl(MethodImplOptions.InternalCall)]
        uint GetRowCount();

        [MethodImpl(MethodImplOptions.InternalCall)]
        uint GetColumnCount();

        /// <summary>
        /// The struct is marshaled both ways, so the caller passes an instance and reads the filled
        /// fields back.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetColumnInfo([In][ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HCOL")] int hCol, [In][Out][ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_BUFFCOL")] ref DTP_BUFFCOL pCol);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetBoundaryInfo(out uint pdwCols, out uint pdwMaxRows);

        /// <summary>
        /// The IntPtr itself is passed by value, so a result can come back only through memory it
        /// addresses, which the caller allocates and releases.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HROW")]
        int AddRow([In][Out] System.IntPtr ppRowStart);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void RemoveRow([In][ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HROW")] int hRow);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HBUFFER")]
        int GetID();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDTSBufferManager90 GetManager();

        /// <summary>
        /// pdtpValue must address writable memory large enough for the column's value, and the
        /// memory must stay pinned until the call returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        unsafe void GetData([In][ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HROW")] int hRow, [In][ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HCOL")] int hCol, void* pdtpValue);

        /// <summary>
        /// Under HRESULT translation, the struct arrives as the method's return value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        Microsoft.SqlServer.Dts.Runtime.Wrapper.DTP_VARIANT GetDataByRef([In][ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HROW")] int hRow, [In][ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HCOL")] int hCol);

        /// <summary>
        /// The memory pData points at is only read during the call, so it may be freed once the
        /// call returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        unsafe void SetData([In][ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HROW")] int hRow, [In][ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HCOL")] int hCol, [In][ComAliasName("Microsoft.SqlServer.Dts.Runtime.Wrapper.PDTP_VARIANT")] void* pData);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetBLOBLength([In][ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HROW")] int hRow, [In][ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HCOL")] int hCol, out uint pdwBytes);

        /// <summary>
        /// Passing ref buf[i] hands over the address of that element, and dwLength bytes are read
        /// from there. For example, with a 10-byte array and ref buf[2], dwLength must be at most
        /// 8.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void AddBLOBData([In][ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HROW")] int hRow, [In][ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HCOL")] int hCol, [In] ref byte lpData, [In] uint dwLength);

        /// <summary>
        /// lpPointer must address at least dwLength writable bytes, and lpdwWritten reports how
        /// many were filled. A chunked reader advances dwOffset by that count, for example 0, 4096,
        /// 8192 after full 4096-byte reads.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        unsafe void GetBLOBData([In][ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HROW")] int hRow, [In][ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HCOL")] int hCol, [In] uint dwOffset, [In] byte* lpPointer, [In] uint dwLength, out uint lpdwWritten);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Microsoft.SqlServer.Dts.Runtime.Wrapper.IStream GetBLOBStream([In][ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HROW")] int hRow, [In][ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HCOL")] int hCol);

        /// <summary>
        /// The stream crosses as a COM interface pointer, so any object implementing the runtime
        /// wrapper's ISequentialStream can be passed.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetBLOBFromStream([In][ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HROW")] int hRow, [In][ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HCOL")] int hCol, [In][MarshalAs(UnmanagedType.Interface)] Microsoft.SqlServer.Dts.Runtime.Wrapper.ISequentialStream pIStream);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void ResetBLOBData([In][ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HROW")] int hRow, [In][ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HCOL")] int hCol);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetBLOBFromObject([In][ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HROW")] int hRow, [In][ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HCOL")] int hCol, [In][MarshalAs(UnmanagedType.Interface)] IDTSBLOBObject90 pIDTSBLOBObject);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDTSBLOBObject90 GetBLOBObject([In][ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HROW")] int hRow, [In][ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HCOL")] int hCol);

        /// <summary>
        /// A bool in a COM interface method marshals as VARIANT_BOOL by default, and because the
        /// parameter is ref, the caller must initialize the variable before the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void IsNull([In][ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HROW")] int hRow, [In][ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HCOL")] int hCol, [In][Out] ref bool pfNull);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetStatus([In][ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HROW")] int hRow, [In][ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HCOL")] int hCol, [In] uint dbStatus);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetStatus([In][ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HROW")] int hRow, [In][ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HCOL")] int hCol, out uint pDBStatus);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void PrepareDataStatusForInsert([In][ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HROW")] int hRow);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetEndOfRowset();

        /// <summary>
        /// The return is also a VARIANT_BOOL that interop converts to bool.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool IsEndOfRowset();

        /// <summary>
        /// The clone comes back as IDTSBuffer90, so using it through this interface requires
        /// another cast and therefore another interface query.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDTSBuffer90 Clone([In][MarshalAs(UnmanagedType.Interface)] IDTSComponentMetaData90 pOwner);

        /// <summary>
        /// plCB returns a byte count, and pData must already point at memory large enough to
        /// receive that many bytes.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetRowDataBytes([In][ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HROW")] int hRow, out int plCB, [Out] System.IntPtr pData);

        /// <summary>
        /// pbRowStarts must address caller memory with room for dwRowsRequested pointer-sized
        /// entries.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetRowStarts([In] uint dwRowsRequested, [Out] System.IntPtr pbRowStarts);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void DirectErrorRow([ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HROW")] int hRow, int lOutputID, int lErrorCode, int lErrorColumn);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetErrorInfo([ComAliasName("Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_HROW")] int hRow, int lOutputID, int lErrorCode, int lErrorColumn);

        /// <summary>
        /// The returned address is not tracked by the garbage collector, so it is valid only as
        /// long as the native buffer keeps that memory.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        IntPtr GetFlatMemory();

    }
}
