/*
 * Wraps a stream of signed PGP data, feeding every byte read into a one-pass signature. At end of
 * data, it checks that signature against the matching entry in the signature list that follows.
 * The caller supplies the object factory and the one-pass signature and must read through this
 * stream so that every byte is counted. All other stream members pass straight to the inner
 * stream.
 */
using System;
using System.Linq;
using System.IO;
using Org.BouncyCastle.Bcpg.OpenPgp;

namespace WelreRio.SqlServer.SSIS
{
    class VerifyPgpStream : Stream
    {
        private Stream m_stream;
        private PgpObjectFactory m_pgpF;
        private PgpOnePassSignature m_signature;
        /// <summary>
        /// Set once the check passes, so later reads at end of stream neither consume more packets
        /// nor verify again.
        /// </summary>
        private bool m_verified;

        public VerifyPgpStream(Stream stream, PgpObjectFactory pgpF, PgpOnePassSignature signature)
        {
            if(signature == null)
            {
                throw new Exception(Res.Pgp.VerifySignatureError);
            }

            m_stream = stream;
            m_pgpF = pgpF;
            m_signature = signature;
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            int len = m_stream.Read(buffer, offset, count);

            // Only the bytes actually read are counted. At end of stream len is 0 and nothing is
            // added.
            m_signature.Update(buffer, offset, len);

            // The check runs on the first read that returns 0, so a caller that stops before end
            // of stream never triggers it.
            if (len == 0 && !m_verified)
            {
                PgpObject pgpObjSig = null;

                // Packets are skipped until a signature list appears. If the factory runs out
                // first, the loop ends and the missing signature list is reported as an error.
                do
                {
                    pgpObjSig = m_pgpF.NextPgpObject();
                } while(pgpObjSig != null && !(pgpObjSig is PgpSignatureList));

                if (pgpObjSig == null)
                {
                    throw new Exception(Res.Pgp.VerifySignatureError);
                }

                PgpSignature sig = null;

                var sigList = (PgpSignatureList) pgpObjSig;

                // Picks the first signature whose key ID matches the one-pass signature's key ID.
                for (int i = sigList.Count, j = 0; j < i; j++)
                {
                    var tmp = sigList[j];

                    if (tmp.KeyId == m_signature.KeyId)
                    {
                        sig = tmp;
                        break;
                    }
                }

                // A failed check throws, so the read that reaches end of stream fails instead of
                // returning 0.
                if (!m_signature.Verify(sig))
                {
                    throw new Exception(Res.Pgp.VerifySignatureError);
                }

                m_verified = true;
            }

            return len;
        }

        public override void Flush()
        {
            m_stream.Flush();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return m_stream.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            m_stream.SetLength(value);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            // Writes pass through without updating the signature.
            m_stream.Write(buffer, offset, count);
        }

        public override bool CanRead
        {
            get { return m_stream.CanRead; }
        }

        public override bool CanSeek
        {
            get { return m_stream.CanSeek; }
        }

        public override long Length
        {
            get { return m_stream.Length; }
        }

        public override long Position
        {
            get
            {
                return m_stream.Position;
            }
            set
            {
                m_stream.Position = value;
            }
        }

        public override bool CanWrite
        {
            get { return m_stream.CanWrite; }
        }
    }
}
