/*
 * Exposes one blob cell of an SSIS pipeline buffer as a seekable Stream. The constructor pulls the
 * native buffer, component wrapper, column index and row from internal fields of the BlobColumn
 * and its PipelineBuffer. Reads fetch byte ranges from the native buffer starting at Position,
 * writes add data through the wrapper, and Length is fetched from the buffer on each call.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	sealed class BlobStream : Stream
	{
		readonly IDTSBuffer100 buffer;
		readonly IDTSManagedComponentWrapper100 wrapper;
		readonly int bufferColumnIndex;
		readonly int bufferRow;

		long m_position;

		public BlobStream(BlobColumn blobColumn)
		{
			PipelineBuffer pipeBuffer = (PipelineBuffer)Utils.GetField(blobColumn, "m_buffer");
			buffer = (IDTSBuffer100)Utils.GetField(pipeBuffer, "m_idtsbuffer100");
			// The buffer is obtained again from its IUnknown pointer, giving an interface object
			// for the same COM object.
			buffer = (IDTSBuffer100)Marshal.GetObjectForIUnknown((Marshal.GetIUnknownForObject(buffer)));
			wrapper = (IDTSManagedComponentWrapper100)Utils.GetField(pipeBuffer, "m_wrapper");
			// The column index is whatever column the PipelineBuffer holds as current when the
			// stream is created.
			bufferColumnIndex = (int)Utils.GetField(pipeBuffer, "m_iCurrentColumn");
			bufferRow = (int)Utils.GetField(blobColumn, "m_bufferRow");
		}

		/// <summary>
		/// With Length 100 and Position 90, a request for 50 bytes copies and returns 10.
		/// </summary>
		public override int Read(byte[] buffer, int offset, int count)
		{
			// Force count within bounds
			count = (int)Math.Min(count, Length - Position);

			// Copy data
			Array.Copy(wrapper.GetBLOBData(this.buffer, bufferColumnIndex, bufferRow, (uint)Position, (uint)count), 0, buffer, offset, count);

			// Update position
			Position += count;

			// Return count
			return count;
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			byte[] data = buffer;

			// Copy data if offset passed
			if (offset > 0 || count != buffer.Length)
			{
				data = new byte[count];
				Array.Copy(buffer, offset, data, 0, count);
			}

			// Position is not passed, so AddBLOBData decides where the bytes go; Position only
			// counts the bytes written.
			wrapper.AddBLOBData(this.buffer, bufferColumnIndex, bufferRow, ref data);

			//Update position
			Position += count;
		}

		/// <summary>
		/// No bounds are checked, so Position can be set past Length or below zero.
		/// </summary>
		public override long Seek(long offset, SeekOrigin origin)
		{
			switch (origin)
			{
				case SeekOrigin.Begin:
					Position = offset;
					break;
				case SeekOrigin.Current:
					Position += offset;
					break;
				case SeekOrigin.End:
					Position = Length + offset;
					break;
			}

			return Position;
		}

		/// <summary>
		/// There is nothing to flush, because reads and writes go straight to the buffer.
		/// </summary>
		public override void Flush()
		{
		}

		public override void SetLength(long value)
		{
			throw new NotSupportedException();
		}

		public override bool CanRead
		{
			get { return true; }
		}

		public override bool CanSeek
		{
			get { return true; }
		}

		public override bool CanWrite
		{
			get { return true; }
		}

		public override long Length
		{
			get
			{
				uint size = 0;
				buffer.GetBLOBLength(bufferColumnIndex, bufferRow, out size);
				return size;
			}
		}

		public override long Position
		{
			get { return m_position; }
			set { m_position = value; }
		}
	}
}
