/*
 * Wraps a stream of PGP literal data so that every byte returned by Read is fed into a one-pass
 * signature. When the inner stream reports end of data, it pulls objects from the PGP object
 * factory up to the signature list and verifies. Verification therefore happens only if the caller
 * reads to the end, and a failure surfaces as an exception from Read. Seek, Position, SetLength
 * and Write go straight to the inner stream, so only bytes delivered through Read are hashed.
 */
using System;
using System.IO;

using Org.BouncyCastle.Bcpg.OpenPgp;

namespace WelreRio.SqlServer.SSIS
{
	internal sealed class VerifyPgpStream : Stream
	{
		private Stream innerStream;
		private PgpObjectFactory objectFactory;
		private PgpOnePassSignature onePassSignature;
		private bool verified;

		public VerifyPgpStream(
			Stream stream,
			PgpObjectFactory data,
			PgpOnePassSignature pgpOnePassSignature
		)
		{
			// A missing one-pass signature is rejected with the same error as a failed
			// verification.
			if (pgpOnePassSignature == null)
				throw new Exception(Res.Pgp.VerifySignatureError);

			innerStream = stream;
			objectFactory = data;
			onePassSignature = pgpOnePassSignature;
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			int bytesRead = innerStream.Read(buffer, offset, count);
			// Only the bytes actually read are hashed; at end of stream bytesRead is 0 and the update is
			// empty.
			onePassSignature.Update(buffer, offset, bytesRead);
			// The verified flag makes the check run once. Later reads at end of data just return 0
			// without touching the factory again.
			if (bytesRead == 0 && !verified)
			{
				PgpObject nextPgpObject = null;
				// Skips PGP objects until the signature list that follows the literal data; when
				// the objects run out first, the missing list is reported as an error.
				do
					nextPgpObject = objectFactory.NextPgpObject();
				while (nextPgpObject != null && !(nextPgpObject is PgpSignatureList));
				if (nextPgpObject == null)
					throw new Exception(Res.Pgp.VerifySignatureError);

				PgpSignature pgpSignature = null;
				PgpSignatureList pgpSignatureList = (PgpSignatureList)nextPgpObject;
				// Takes the first signature whose KeyId equals the one-pass signature's KeyId.
				for (int i = pgpSignatureList.Count, j = 0; j < i; j++)
				{
					PgpSignature pgpSignature2 = pgpSignatureList[j];
					if (pgpSignature2.KeyId == onePassSignature.KeyId)
					{
						pgpSignature = pgpSignature2;
						break;
					}
				}
				if (!onePassSignature.Verify(pgpSignature))
					throw new Exception(Res.Pgp.VerifySignatureError);
				verified = true;
			}
			return bytesRead;
		}

		public override void Flush()
		{
			innerStream.Flush();
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			return innerStream.Seek(offset, origin);
		}

		public override void SetLength(long value)
		{
			innerStream.SetLength(value);
		}

		public override void Write(byte[] array, int offset, int count)
		{
			innerStream.Write(array, offset, count);
		}

		public override bool CanRead
		{
			get
			{
				return innerStream.CanRead;
			}
		}

		public override bool CanSeek
		{
			get
			{
				return innerStream.CanSeek;
			}
		}

		public override long Length
		{
			get
			{
				return innerStream.Length;
			}
		}

		public override long Position
		{
			get
			{
				return innerStream.Position;
			}
			set
			{
				innerStream.Position = value;
			}
		}

		public override bool CanWrite
		{
			get
			{
				return innerStream.CanWrite;
			}
		}
	}
}
