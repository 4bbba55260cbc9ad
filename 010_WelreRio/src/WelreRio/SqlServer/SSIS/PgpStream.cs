/*
 * Buffers up to the first 100 bytes of a wrapped stream when constructed, so those leading bytes
 * stay in memory and can be read again. Read serves bytes from that buffer first and takes the
 * rest from the wrapped stream. Length, writes and flushing pass straight through.
 */
using System;
using System.IO;

namespace WelreRio.SqlServer.SSIS
{
	internal class PgpStream : Stream
	{
		#region Private Fields

		private const int BufSize = 100;

		private Stream m_stream;
		private byte[] m_buffer;
		/// <summary>
		/// Offset of the next byte to serve from m_buffer; it equals m_buffer.Length once reading
		/// has moved on to the wrapped stream.
		/// </summary>
		private int m_position;

		#endregion

		public PgpStream(Stream stream)
		{
			m_stream = stream;

			m_buffer = new byte[BufSize];
			int size = m_stream.Read(m_buffer, 0, BufSize);
			// A short first read trims the buffer to the bytes actually returned, so
			// m_buffer.Length is the buffered count from here on.
			if (size < BufSize)
			{
				byte[] buffer = new byte[size];
				Buffer.BlockCopy(m_buffer, 0, buffer, 0, size);
				m_buffer = buffer;
			}
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			int readCount = 0;

			if (m_position < m_buffer.Length)
			{
				readCount = count;
				// Example: with a 100-byte buffer, m_position 90 and count 30, ten bytes come from
				// the buffer and twenty from the wrapped stream.
				if (readCount > m_buffer.Length - m_position)
					readCount = m_buffer.Length - m_position;

				Buffer.BlockCopy(m_buffer, m_position, buffer, offset, readCount);
			}

			if (readCount < count)
				readCount += m_stream.Read(buffer, offset + readCount, count - readCount);

			// The long sum avoids int overflow before capping at the buffer length.
			m_position = (int)Math.Min((long)m_position + readCount, m_buffer.Length);

			return readCount;
		}

		#region Delegated methods and properties

		public override bool CanSeek
		{
			get
			{
				// Positions inside the buffer count as seekable, whatever the wrapped stream
				// allows.
				return m_position < m_buffer.Length || m_stream.CanSeek;
			}
		}

		public override long Position
		{
			get
			{
				if (m_position < m_buffer.Length)
					return m_position;

				return m_stream.Position;
			}
			set
			{
				// Positions inside the buffer move m_position; the wrapped stream is only seeked back
				// to the end of the buffer when it had already moved past it.
				if (value < m_buffer.Length)
				{
					if (m_position >= m_buffer.Length && m_stream.CanSeek)
						m_stream.Position = m_buffer.Length;
					m_position = (int)value;
				}
				else
				{
					m_stream.Position = value;
					m_position = m_buffer.Length;
				}
			}
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			long target;
			if (origin == SeekOrigin.Begin)
				target = offset;
			else if (origin == SeekOrigin.Current)
				target = Position + offset;
			else
				target = Length + offset;

			// The target goes through the Position setter, so the buffer offset and the wrapped
			// stream stay in step.
			Position = target;
			return Position;
		}

		public override void Close()
		{
			m_stream.Close();
		}

		public override void Flush()
		{
			m_stream.Flush();
		}

		public override bool CanRead
		{
			get
			{
				return m_stream.CanRead;
			}
		}

		public override bool CanWrite
		{
			get
			{
				return m_stream.CanWrite;
			}
		}

		public override long Length
		{
			get
			{
				return m_stream.Length;
			}
		}

		public override void SetLength(long value)
		{
			m_stream.SetLength(value);
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			m_stream.Write(buffer, offset, count);
		}

		#endregion
	}
}
