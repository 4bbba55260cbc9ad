/*
 * Wraps a stream as read-only and forward-only, feeding every byte returned by Read into a running
 * SHA-1 digest. The digest is finalized once, either when the inner stream reports end of data or
 * on the first read of Hash, and is cached after that. Seeking, setting Position, SetLength and
 * writing all throw. Disposing releases both the hash object and the inner stream.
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
    private bool _hashFinalized;
    private byte[] _hash;
    /// <summary>
    /// Sum of bytes returned by Read, used only to tell whether anything was read.
    /// </summary>
    private int _totalRead;

    public Sha1HashingStream(Stream inner)
    {
      this._inner = inner ?? throw new ArgumentNullException(assA.z8r(1616596505, 5));
      this._sha1 = SHA1.Create();
    }

    public byte[] Hash
    {
      get
      {
        // With no bytes read the result is null, not the SHA-1 of empty input.
        if (this._totalRead == 0)
          return (byte[]) null;
        if (!this._hashFinalized)
        {
          this._sha1.TransformFinalBlock(Array.Empty<byte>(), 0, 0);
          this._hash = this._sha1.Hash;
          this._hashFinalized = true;
        }
        // Returns a copy, so callers can't alter the cached digest.
        return (byte[]) this._hash.Clone();
      }
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
      int position = offset;
      int remaining = count;
      int total = 0;
      int read;
      // Keeps reading until count bytes are filled or the inner stream returns 0. For example,
      // with count 100 and inner reads of 60 then 40, one call returns 100.
      do
      {
        read = this._inner.Read(buffer, position, remaining);
        if (read > 0)
        {
          // Only the bytes actually placed in the buffer are hashed, in order.
          this._sha1.TransformBlock(buffer, position, read, (byte[]) null, 0);
        }
        else
        {
          // End of data finalizes the digest once, so Hash needs no further work.
          if (!this._hashFinalized)
          {
            this._sha1.TransformFinalBlock(Array.Empty<byte>(), 0, 0);
            this._hash = this._sha1.Hash;
            this._hashFinalized = true;
          }
        }
        position += read;
        remaining -= read;
        total += read;
      }
      while (read > 0 && remaining > 0);
      this._totalRead += total;
      return total;
    }

    public override bool CanRead => this._inner.CanRead;

    public override bool CanSeek => false;

    public override bool CanWrite => false;

    public override long Length => this._inner.Length;

    public override long Position
    {
      get => this._inner.Position;
      set => throw new NotSupportedException();
    }

    public override void Flush() => this._inner.Flush();

    public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();

    public override void SetLength(long value) => throw new NotSupportedException();

    public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();

    /// <summary>
    /// Disposes the inner stream as well, so the caller must not reuse it afterwards.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        this._sha1.Dispose();
        this._inner.Dispose();
      }
      base.Dispose(disposing);
    }
  }
}
