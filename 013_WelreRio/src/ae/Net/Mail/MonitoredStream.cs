namespace AE.Net.Mail
{
	using System;
	using System.IO;

	/// <summary>
	/// This stream XORs every byte while it reads or writes to the underlying stream
	/// </summary>
	internal sealed class MonitoredStream : StreamBase
	{
		private Stream stream;
		private int seed;

		public MonitoredStream(Stream stream, int seed)
		{
			this.stream = stream;
			this.seed = seed;
		}

		/// <summary>
		/// The processed base stream
		/// </summary>
		public Stream BaseStream
		{
			get
			{
				return this.stream;
			}
		}

		public override bool CanRead
		{
			get
			{
				return BaseStream.CanRead;
			}
		}

		public override bool CanSeek
		{
			get
			{
				return BaseStream.CanSeek;
			}
		}

		public override bool CanWrite
		{
			get
			{
				return BaseStream.CanWrite;
			}
		}

		public override void Flush()
		{
			BaseStream.Flush();
		}

		public override long Length
		{
			get
			{
				return BaseStream.Length;
			}
		}

		public override long Position
		{
			get
			{
				return BaseStream.Position;
			}

			set
			{
				BaseStream.Position = value;
			}
		}

		/// <summary>
		/// Only the low 8 bits of the XOR survive the byte cast. So positions 0 and 256 get the
		/// same mask, and the mask repeats every 256 bytes.
		/// </summary>
		private byte Transform(byte value, long position)
		{
			var mask = (byte)((seed ^ -559030707 ^ (int)(uint)position));

			return (byte)(value ^ mask);
		}

		/// <summary>
		/// The key position for each byte is taken from Length when the call starts, plus the
		/// byte's offset in the buffer. The caller's buffer is never modified; a transformed copy
		/// is written instead.
		/// </summary>
		public override void Write(byte[] buffer, int offset, int count)
		{
			var start = Length;
			var data = new byte[count];

			for (var i = 0; i < count; i ++)
				data[i] = Transform(buffer[i + offset], start + i);

			BaseStream.Write(data, 0, count);
		}

		/// <summary>
		/// Only the bytes actually read are transformed, so buffer slots past the returned count
		/// are left untouched.
		/// </summary>
		public override int Read(byte[] buffer, int offset, int count)
		{
			var start = Position;
			var data = new byte[count];
			var read = BaseStream.Read(data, 0, count);

			for (var i = 0; i < read; i ++)
				buffer[i + offset] = Transform(data[i], start + i);

			return read;
		}

		/// <summary>
		/// Origin codes 0, 1 and 2 map to Begin, Current and End; any other code throws.
		/// </summary>
		public override long Seek(long offset, int origin)
		{
			SeekOrigin seek;

			switch (origin)
			{
				case 0:
					seek = SeekOrigin.Begin;
					break;
				case 1:
					seek = SeekOrigin.Current;
					break;
				case 2:
					seek = SeekOrigin.End;
					break;
				default:
					throw new ArgumentException();
			}

			return BaseStream.Seek(offset, seek);
		}

		public override void SetLength(long length)
		{
			BaseStream.SetLength(length);
		}
	}
}
