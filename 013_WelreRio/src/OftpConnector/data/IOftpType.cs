/*
 * A value that serialises to bytes, reads itself from a buffer offset, and reports its length.
 */
namespace OftpConnector.data
{
    interface IOftpType
    {
        byte[] GetBytes();

        void PutBytes(byte[] buffer, int offset);

        int Length { get; }
    }
}
