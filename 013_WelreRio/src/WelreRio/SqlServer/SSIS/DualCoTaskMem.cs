/*
 * Holds memory returned by IColumnsRowset.GetAvailableColumns in a SafeHandle, so that it is
 * released with CoTaskMemFree when the handle is disposed or finalized. The column-ID pointer and
 * the column count reach the caller through out parameters.
 */
using System;

namespace WelreRio.SqlServer.SSIS
{
	internal sealed class DualCoTaskMem : System.Runtime.InteropServices.SafeHandle
	{
		private IntPtr pColIDs;

		[System.Runtime.InteropServices.DllImport("ole32.dll")]
		[System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
		internal static extern void CoTaskMemFree(IntPtr pIntPtr);

		internal DualCoTaskMem(IColumnsRowset iColumnsRowset, out IntPtr pColIDs, out int countCols) : base(IntPtr.Zero, true)
		{
			// The second buffer is written straight into the SafeHandle's handle field.
			countCols = iColumnsRowset.GetAvailableColumns(out pColIDs, out handle);
		}
		
		public override bool IsInvalid
		{
			get				{ return (IntPtr.Zero == handle && IntPtr.Zero == pColIDs); }
		}

		protected override bool ReleaseHandle()
		{
			IntPtr localIntPtr = handle;
			// Each pointer is zeroed before it is freed, so a second release frees nothing twice.
			handle = System.IntPtr.Zero;
			if (System.IntPtr.Zero != localIntPtr)
			{
				CoTaskMemFree(localIntPtr);
			}

			localIntPtr = pColIDs;
			pColIDs = System.IntPtr.Zero;
			if (System.IntPtr.Zero != localIntPtr)
			{
				CoTaskMemFree(localIntPtr);
			}
			return true;
		}
	}
}
