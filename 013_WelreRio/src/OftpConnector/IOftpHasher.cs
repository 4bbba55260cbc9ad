/*
 * Incremental hash: reset it, feed it byte ranges, then read the result.
 */
namespace OftpConnector
{
    internal interface IOftpHasher
    {
        void ResetHash();

        void HashBytes(byte[] buffer, int offset, int length);

        byte[] GetHash();
    }
}
