using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Provides a safe handle that uses CoTaskMemFree to deallocate memory.
    /// </summary>
    /// <remarks>
    /// http://support.microsoft.com/kb/2075074
    /// </remarks>
    internal sealed class DualCoTaskMem : SafeHandle
    {
        /// <summary>
        /// Second block to free; nothing shown assigns it, so it stays zero unless set elsewhere.
        /// </summary>
        private IntPtr metadata;

        [DllImport("ole32.dll"), System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
        internal static extern void CoTaskMemFree(IntPtr p0);

        /// <summary>
        /// Initializes a new instance of the <see cref="DualCoTaskMem"/> class.
        /// </summary>
        internal DualCoTaskMem(IColumnsRowset rowSet, out IntPtr metaPtr, out int availableColumns)
            : base(IntPtr.Zero, true)
        {
            // The handle field is filled directly by the COM call, so SafeHandle owns that buffer
            // from construction; metaPtr is handed back to the caller.
            availableColumns = rowSet.GetAvailableColumns(out metaPtr, out this.handle);
        }

        #region SafeHandle overrides

        /// <summary>
        /// Returns whether the handle is valid.
        /// </summary>
        public override bool IsInvalid => IntPtr.Zero == handle && IntPtr.Zero == metadata;

        /// <summary>
        /// When overridden in a derived class, executes the code required to free the handle.
        /// </summary>
        protected override bool ReleaseHandle()
        {
            // Each pointer is copied and zeroed before freeing so a second release cannot free the
            // same block twice.
            var p0 = handle;
            this.handle = IntPtr.Zero;
            if (IntPtr.Zero != p0) CoTaskMemFree(p0);

            var p1 = metadata;
            this.metadata = IntPtr.Zero;
            if (IntPtr.Zero != p1) CoTaskMemFree(p1);

            // Always reports success, even when both pointers were already zero.
            return true;
        }

        #endregion
    }
}
