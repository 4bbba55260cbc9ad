#if !NO_INTERFACE
using  Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using WelreRio.SqlServer.SSIS.Patch;
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	internal sealed class QueueBuffer : IDisposable
	{
		#region Attributes

		private IDTSManagedComponentWrapper100 wrapper;
		private IDTSBufferR buffer;
		private bool isEof;

		private PipelineBuffer pbuffer;
		private GCHandle rowStarts;
		private GCHandle columnInfo;

		#endregion

		#region Construction

		public QueueBuffer(IDTSComponentMetaData100 metaData, PipelineBuffer currentBuffer)
		{
			// This is a WIRE operation. Remotes are not allowed for IPC.
			wrapper = (IDTSManagedComponentWrapper100)Utils.GetField(currentBuffer, "wrapper");
			wrapper = (IDTSManagedComponentWrapper100)Marshal.GetObjectForIUnknown(Marshal.GetIUnknownForObject(wrapper)); 
			buffer = (IDTSBufferR)((IDTSBuffer100)Utils.GetField(currentBuffer, "bufferWrapper")).Clone(metaData);
			isEof = buffer.IsEndOfRowset() || (buffer.GetRowCount() == 0);
		}

		#endregion

		#region Component Properties

		public IDTSBufferR RawBuffer
		{
			get
			{
				return buffer;
			}
		}

		public bool IsEndOfRowset
		{
			get
			{
				return isEof;
			}
		}

		public PipelineBuffer Buffer
		{
			get
			{
				if(pbuffer == null)
				{
					// This will lock the buffer contents into memory
					RawBuffer.LockData();
			
					BUFFER_WIRE_PACKET wirePacket = new BUFFER_WIRE_PACKET();
					wirePacket.dwColCount = RawBuffer.GetColumnCount();
					wirePacket.dwRowCount = RawBuffer.GetRowCount();
			
					// allocate space for the row starting positions and marshal it
					IntPtr[] starts = new IntPtr[wirePacket.dwRowCount];
					rowStarts = GCHandle.Alloc(starts, GCHandleType.Pinned);
					wirePacket.ppvRowStarts = rowStarts.AddrOfPinnedObject();

					RawBuffer.GetRowStarts(wirePacket.dwRowCount, wirePacket.ppvRowStarts);

					wirePacket.vbIsEndOfRowset = (short)(this.IsEndOfRowset ? 0xFF : 0x00);
            
					// populate the column information and marshal it
					DTP_BUFFCOL[] cols = new DTP_BUFFCOL[wirePacket.dwColCount];
					for(int index = 0; index < wirePacket.dwColCount; index += 1)
						RawBuffer.GetColumnInfo(index, ref cols[index]);

					columnInfo = GCHandle.Alloc(cols, GCHandleType.Pinned);
					wirePacket.pColInfo = columnInfo.AddrOfPinnedObject();

					// marshal the wire packet
					IntPtr wirePacketPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(wirePacket));
					Marshal.StructureToPtr(wirePacket, wirePacketPtr, false);

					// create the buffer manager
					// private PipelineBuffer(IDTSManagedComponentWrapper100 comp, IDTSBuffer100 buffer, IntPtr packet, PipelineBufferMode mode)
					ConstructorInfo constInfo = typeof(PipelineBuffer).GetConstructor(
						BindingFlags.NonPublic | BindingFlags.Instance, null,
						new Type[] { typeof(IDTSManagedComponentWrapper100), typeof(IDTSBuffer100), typeof(IntPtr), typeof(PipelineBufferMode) }, null
					);
					pbuffer = (PipelineBuffer)constInfo.Invoke(new object[] { wrapper, buffer, wirePacketPtr, PipelineBufferMode.Normal });
				}

				return pbuffer;
			}
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			if(pbuffer != null)
			{
				rowStarts.Free();
				columnInfo.Free();

				// Release buffer proper
				buffer = null;

				pbuffer.Dispose();
				pbuffer = null;
			}
			else if(buffer != null)
			{
				buffer.UnlockData();

				Marshal.ReleaseComObject(buffer);
				buffer = null;
			}
		}

		#endregion
	}
}
#endif
