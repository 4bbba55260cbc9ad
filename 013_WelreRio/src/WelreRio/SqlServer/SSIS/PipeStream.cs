using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// In-memory pipe: what one side writes, the other side reads, in order. A read waits until
	/// bytes are there or the pipe is closed; once closed and empty it returns 0.
	/// </summary>
	class PipeStream : Stream
	{
		private readonly Queue<byte> m_buffer = new Queue<byte>();
		private bool m_closed;
		private long m_written;

		public override bool CanRead { get { return true; } }
		public override bool CanSeek { get { return false; } }
		public override bool CanWrite { get { return !m_closed; } }

		/// <summary>Bytes written and not read yet.</summary>
		public override long Length
		{
			get { lock (m_buffer) return m_buffer.Count; }
		}

		/// <summary>Bytes written so far, so a writer that notes its offsets (a Parquet footer's length) gets them right.</summary>
		public override long Position
		{
			get { lock (m_buffer) return m_written; }
			set { throw new NotSupportedException(); }
		}

		public override void Flush()
		{
			lock (m_buffer)
				Monitor.PulseAll(m_buffer);
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			if (buffer == null)
				throw new ArgumentNullException(nameof(buffer));
			if (offset < 0 || count < 0 || offset + count > buffer.Length)
				throw new ArgumentOutOfRangeException(nameof(count));
			lock (m_buffer)
			{
				while (m_buffer.Count == 0 && !m_closed)
					Monitor.Wait(m_buffer);
				int read = 0;
				while (read < count && m_buffer.Count > 0)
					buffer[offset + read++] = m_buffer.Dequeue();
				return read;
			}
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			if (buffer == null)
				throw new ArgumentNullException(nameof(buffer));
			if (offset < 0 || count < 0 || offset + count > buffer.Length)
				throw new ArgumentOutOfRangeException(nameof(count));
			lock (m_buffer)
			{
				if (m_closed)
					throw new ObjectDisposedException(GetType().Name);
				for (int i = 0; i < count; i++)
					m_buffer.Enqueue(buffer[offset + i]);
				m_written += count;
				Monitor.PulseAll(m_buffer);
			}
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException();
		}

		public override void SetLength(long value)
		{
			throw new NotSupportedException();
		}

		/// <summary>Ends the pipe: readers get the remaining bytes, then 0.</summary>
		public override void Close()
		{
			lock (m_buffer)
			{
				m_closed = true;
				Monitor.PulseAll(m_buffer);
			}
			base.Close();
		}
	}
}
