/*
 * Wraps a stream and keeps a copy of its first bytes, read at construction, so they can be read
 * again and seeked within even when the inner stream cannot seek. Reads serve the buffered prefix
 * first and then continue from the inner stream. Once the position passes the buffer, positioning
 * defers to the inner stream. Writes, flushing, length and closing go straight to the inner
 * stream.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.IO;

    internal sealed class PgpStream : Stream
    {
        private Stream innerStream;
        /// <summary>
        /// Holds the prefix read at construction; its length is the boundary that all other members
        /// test against.
        /// </summary>
        private byte[] header;
        /// <summary>
        /// Offset inside the buffer, clamped to the buffer length; at that limit the inner stream's
        /// own position applies.
        /// </summary>
        private int position;

        public PgpStream(Stream stream)
        {
            this.innerStream = stream;
            this.header = new byte[100];
            int count = this.innerStream.Read(this.header, 0, 100);
            // Shrinks the buffer to the bytes actually read, so a short stream does not replay
            // unused zero bytes.
            if (count < 100)
            {
                byte[] buffer = new byte[count];
                Buffer.BlockCopy(this.header, 0, buffer, 0, count);
                this.header = buffer;
            }
        }

        /// <summary>
        /// With a 100-byte buffer, position 90 and count 30: 10 bytes come from the buffer, 20 from
        /// the inner stream, and position becomes 100.
        /// </summary>
        public override int Read(byte[] buf, int offset, int count)
        {
            int bytesRead = 0;
            if (this.position < this.header.Length)
            {
                bytesRead = count;
                if (bytesRead > (this.header.Length - this.position))
                {
                    bytesRead = this.header.Length - this.position;
                }
                Buffer.BlockCopy(this.header, this.position, buf, offset, bytesRead);
            }
            if (bytesRead < count)
            {
                bytesRead += this.innerStream.Read(buf, offset + bytesRead, count - bytesRead);
            }
            // Stops at the end of the buffer; past it the inner stream's position is used.
            this.position = (int)Math.Min((long)this.position + bytesRead, this.header.Length);
            return bytesRead;
        }

        /// <summary>
        /// Reports seekable while still inside the buffer, even over a non-seekable inner stream.
        /// </summary>
        public override bool CanSeek =>
            ((this.position < this.header.Length) || this.innerStream.CanSeek);

        public override long Position
        {
            get =>
                ((this.position >= this.header.Length) ? this.innerStream.Position : ((long) this.position));
            set
            {
                // A target inside the buffer moves the local offset; the inner stream is only
                // seeked back to the end of the buffer when it had already moved past it.
                if (value < this.header.Length)
                {
                    if (this.position >= this.header.Length && this.innerStream.CanSeek)
                    {
                        this.innerStream.Position = this.header.Length;
                    }
                    this.position = (int)value;
                }
                else
                {
                    // A target past the buffer needs a seekable inner stream.
                    this.innerStream.Position = value;
                    this.position = this.header.Length;
                }
            }
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            // SeekOrigin.End is measured from the inner stream's Length.
            this.Position = (origin == SeekOrigin.Begin) ? offset : ((origin == SeekOrigin.Current) ? this.Position + offset : this.Length + offset);
            return this.Position;
        }

        public override void Close()
        {
            this.innerStream.Close();
        }

        public override void Flush()
        {
            this.innerStream.Flush();
        }

        public override bool CanRead =>
            this.innerStream.CanRead;

        public override bool CanWrite =>
            this.innerStream.CanWrite;

        public override long Length =>
            this.innerStream.Length;

        public override void SetLength(long value)
        {
            this.innerStream.SetLength(value);
        }

        public override void Write(byte[] array, int offset, int count)
        {
            this.innerStream.Write(array, offset, count);
        }
    }
}
