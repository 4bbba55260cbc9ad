/*
 * Compression choice: none is zero and ZLib is one.
 */
namespace OftpConnector.data
{
    public enum CompressionType
    {
        Off = 0,
        ZLib = 1
    }
}
