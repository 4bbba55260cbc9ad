/*
 * Wraps a PGP literal-data stream so that reading it also checks a one-pass signature with
 * BouncyCastle. Each Read feeds the bytes it returns into the one-pass signature. When the inner
 * stream reports end of data, the object factory is advanced to the trailing signature list, the
 * entry with the one-pass key ID is chosen, and verification is completed, throwing if it does not
 * hold. The check therefore happens only if the caller reads to the end. All other Stream members
 * pass straight through to the inner stream.
 */
using System;
using System.IO;
using Org.BouncyCastle.Bcpg.OpenPgp;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class VerifyPgpStream : Stream
    {
        private Stream mis;
        private PgpObjectFactory mpof;
        private PgpOnePassSignature mops;
        private bool verified;

        /// <summary>
        /// Only the one-pass signature is checked for null here; the stream and the factory are
        /// stored as given.
        /// </summary>
        public VerifyPgpStream(Stream literalStream, PgpObjectFactory pgpObjectFactory, PgpOnePassSignature onePassSignature)
        {
            if (null == onePassSignature)
                throw new Exception(Res.Pgp.VerifySignatureError);

            this.mis = literalStream;
            this.mpof = pgpObjectFactory;
            this.mops = onePassSignature;
        }

        public override int Read(byte[] b, int off, int len)
        {
            int count = mis.Read(b, off, len);

            // Only count bytes are added, so a zero-length read at end of stream changes nothing.
            mops.Update(b, off, count);

            // The verified flag makes the trailing packets be consumed and checked once; later
            // end-of-stream reads simply return 0.
            if (0 == count && !verified)
            {
                // read once more
                PgpObject pgpObject = null;
                do
                {
                    // Packets are skipped until a signature list appears. If the factory returns
                    // null first, the loop ends and the missing list is reported as an error.
                    pgpObject = mpof.NextPgpObject();
                } while (pgpObject != null && !(pgpObject is PgpSignatureList));

                if (pgpObject == null)
                    throw new Exception(Res.Pgp.VerifySignatureError);

                PgpSignature signature = null;
                PgpSignatureList signatureList = (PgpSignatureList)pgpObject;
                // Takes the first signature whose key ID matches the one-pass header's key ID.
                for (int i = 0; i < signatureList.Count; i++)
                {
                    PgpSignature sig = signatureList[i];
                    if (sig.KeyId == this.mops.KeyId)
                    {
                        signature = sig;
                        break;
                    }
                }

                if (!this.mops.Verify(signature))
                    throw new Exception(Res.Pgp.VerifySignatureError);

                verified = true;
            }

            return count;
        }

        public override void Flush()
        {
            mis.Flush();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return mis.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            mis.SetLength(value);
        }

        public override void Write(byte[] b, int off, int len)
        {
            mis.Write(b, off, len);
        }

        public override bool CanRead
        {
            get { return mis.CanRead; }
        }

        public override bool CanSeek
        {
            get { return mis.CanSeek; }
        }

        public override long Length
        {
            get { return mis.Length; }
        }

        public override long Position
        {
            get { return mis.Position; }
            set { mis.Position = value; }
        }

        public override bool CanWrite
        {
            get { return mis.CanWrite; }
        }
    }
}
