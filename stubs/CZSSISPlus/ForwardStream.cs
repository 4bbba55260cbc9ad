// Stand-in for the maker's helper CZSSISPlus.ForwardStream (not in the tree): a read-only, forward-only view of a stream.
using System;
using System.IO;

namespace CZSSISPlus
{
	public class ForwardStream : Stream
	{
		readonly Stream inner;
		long position;

		public ForwardStream(Stream inner)
		{
			this.inner = inner;
		}

		public override bool CanRead => true;
		public override bool CanSeek => false;
		public override bool CanWrite => false;
		public override long Length => inner.Length;

		public override long Position
		{
			get => position;
			set => throw new NotSupportedException();
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			int read = inner.Read(buffer, offset, count);
			position += read;
			return read;
		}

		public override void Flush() { }
		public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
		public override void SetLength(long value) => throw new NotSupportedException();
		public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				inner.Dispose();
			base.Dispose(disposing);
		}
	}
}
