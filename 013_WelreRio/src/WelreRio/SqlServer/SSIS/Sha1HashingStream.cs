/*
 * Wraps a readable stream and computes a SHA-1 digest over exactly the bytes that callers read
 * through it. Each Read fills as much of the request as the inner stream allows and feeds those
 * bytes into the hash. The digest is finalized when the inner stream reports end of data or when
 * Hash is first read, whichever happens first. The wrapper is read-only and forward-only.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class Sha1HashingStream : Stream
    {
        private readonly Stream _inner;
        private readonly SHA1 _sha1;
        private bool _transformFinalized;
        private byte[] _hash;
        private int _bytesHashed;

        public Sha1HashingStream(Stream inner)
        {
            _inner = inner ?? throw new ArgumentNullException(nameof(inner));
            _sha1 = SHA1.Create();
        }

        public byte[] Hash
        {
            get
            {
                // If nothing has been read yet, this returns null rather than the digest of empty
                // input.
                if (_bytesHashed == 0)
                    return null;

                if (!_transformFinalized)
                {
                    _sha1.TransformFinalBlock(Array.Empty<byte>(), 0, 0);
                    _hash = _sha1.Hash;
                    _transformFinalized = true;
                }

                // A copy is returned so that callers cannot alter the cached digest that later
                // calls return.
                return (byte[])_hash.Clone();
            }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            int index = offset;
            int remaining = count;
            int totalBytesRead = 0;
            int bytesRead;

            // Repeatedly call inner.Read until zero bytes are returned - some streams
            // return fewer bytes than requested, and SHA1 requires all data for an accurate hash.
            do
            {
                bytesRead = _inner.Read(buffer, index, remaining);
                if (bytesRead > 0)
                {
                    _sha1.TransformBlock(buffer, index, bytesRead, null, 0);
                }
                else if (!_transformFinalized)
                {
                    // A zero-count request also ends up here if the inner stream returns 0 for it,
                    // so such a request finalizes the hash as well.
                    _sha1.TransformFinalBlock(Array.Empty<byte>(), 0, 0);
                    _hash = _sha1.Hash;
                    _transformFinalized = true;
                }
                index += bytesRead;
                remaining -= bytesRead;
                totalBytesRead += bytesRead;
            }
            while (bytesRead > 0 && remaining > 0);

            _bytesHashed += totalBytesRead;
            return totalBytesRead;
        }

        public override bool CanRead => _inner.CanRead;

        public override bool CanSeek => false;

        public override bool CanWrite => false;

        public override long Length => _inner.Length;

        public override long Position
        {
            get => _inner.Position;
            set => throw new NotSupportedException();
        }

        public override void Flush() => _inner.Flush();

        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();

        public override void SetLength(long value) => throw new NotSupportedException();

        public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _sha1.Dispose();
                // The wrapper owns the inner stream, so disposing the wrapper also disposes the
                // source.
                _inner.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
