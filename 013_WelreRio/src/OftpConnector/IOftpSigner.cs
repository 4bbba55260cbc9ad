/*
 * Signs a byte buffer and verifies a signature, with an RFC 2630 flag defaulting to false.
 */
namespace OftpConnector
{
    internal interface IOftpSigner
    {
        byte[] SignBuffer(byte[] buffer);

        void VerifySignature(byte[] signature, bool rfc2630 = false);
    }
}
