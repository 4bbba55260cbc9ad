/*
 * Wraps a clone of a pipeline buffer so it can be kept and read after the source buffer has moved
 * on. The constructor reads private fields of the source PipelineBuffer, clones its native buffer
 * and records whether it is already finished. Buffer builds a managed PipelineBuffer only on first
 * use. Dispose frees what was actually created.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using WelreRio.SqlServer.SSIS.Patch;

namespace WelreRio.SqlServer.SSIS
{
	internal sealed class QueueBuffer : IDisposable
	{
		private IDTSManagedComponentWrapper100 componentWrapper;
		private IDTSBufferR rawBuffer;
		private bool isEndOfRowset;
		private PipelineBuffer buffer;
		private GCHandle rowStartsHandle;
		private GCHandle columnInfoHandle;

		public QueueBuffer(IDTSComponentMetaData100 metaData, PipelineBuffer source)
		{
			// Reads the wrapper and native buffer from private fields of the given PipelineBuffer,
			// looked up by name through Utils.GetField.
			this.componentWrapper = (IDTSManagedComponentWrapper100)Utils.GetField (source, "COMPONENT_WRAPPER_FIELD");
			// Passes the wrapper through its IUnknown pointer to get a new runtime callable
			// wrapper for it.
			this.componentWrapper = (IDTSManagedComponentWrapper100)Marshal.GetObjectForIUnknown (Marshal.GetIUnknownForObject (this.componentWrapper));
			this.rawBuffer = (IDTSBufferR)((IDTSBuffer100)Utils.GetField (source, "BUFFER_FIELD")).Clone (metaData);
			// An empty clone counts as the end of the rowset.
			this.isEndOfRowset = this.rawBuffer.IsEndOfRowset () || this.rawBuffer.GetRowCount () == 0;
		}

		public void Dispose()
		{
			// Once Buffer has been built, the PipelineBuffer owns the raw buffer, so only the
			// pinned arrays are freed and the managed buffer is disposed.
			if (this.buffer != null)
			{
				this.rowStartsHandle.Free ();
				this.columnInfoHandle.Free ();
				this.rawBuffer = null;
				this.buffer.Dispose ();
				this.buffer = null;
				return;
			}

			if (this.rawBuffer != null)
			{
				this.rawBuffer.UnlockData ();
				Marshal.ReleaseComObject (this.rawBuffer);
				this.rawBuffer = null;
			}
		}

		public IDTSBufferR RawBuffer
		{
			get { return this.rawBuffer; }
		}

		public bool IsEndOfRowset
		{
			get { return this.isEndOfRowset; }
		}

		public PipelineBuffer Buffer
		{
			get
			{
				// Built once on first access, then cached.
				if (this.buffer == null)
				{
					this.RawBuffer.LockData ();

					BUFFER_WIRE_PACKET packet = new BUFFER_WIRE_PACKET ();
					packet.dwColCount = this.RawBuffer.GetColumnCount ();
					packet.dwRowCount = this.RawBuffer.GetRowCount ();

					IntPtr[] rowStarts = new IntPtr[(int)packet.dwRowCount];
					// Pinned so the native row-start and column-info pointers in the packet stay
					// valid until Dispose frees them.
					this.rowStartsHandle = GCHandle.Alloc (rowStarts, GCHandleType.Pinned);
					packet.ppvRowStarts = this.rowStartsHandle.AddrOfPinnedObject ();
					this.RawBuffer.GetRowStarts (packet.dwRowCount, packet.ppvRowStarts);
					packet.vbIsEndOfRowset = (short)(this.IsEndOfRowset ? 255 : 0);

					DTP_BUFFCOL[] columns = new DTP_BUFFCOL[(int)packet.dwColCount];
					for (int i = 0; i < packet.dwColCount; i++)
					{
						this.RawBuffer.GetColumnInfo (i, ref columns[i]);
					}

					this.columnInfoHandle = GCHandle.Alloc (columns, GCHandleType.Pinned);
					packet.pColInfo = this.columnInfoHandle.AddrOfPinnedObject ();

					IntPtr packetPtr = Marshal.AllocCoTaskMem (Marshal.SizeOf (packet));
					Marshal.StructureToPtr (packet, packetPtr, false);

					// Uses PipelineBuffer's non-public constructor so a managed buffer can be
					// built over the cloned native buffer.
					ConstructorInfo constructor = typeof (PipelineBuffer).GetConstructor (
						BindingFlags.Instance | BindingFlags.NonPublic,
						null,
						new Type[] { typeof (IDTSManagedComponentWrapper100), typeof (IDTSBuffer100), typeof (IntPtr), typeof (PipelineBufferMode) },
						null);

					this.buffer = (PipelineBuffer)constructor.Invoke (new object[] { this.componentWrapper, this.rawBuffer, packetPtr, PipelineBufferMode.Normal });
				}

				return this.buffer;
			}
		}
	}
}
