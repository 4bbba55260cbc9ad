/*
 * Delegate that builds an IOftpFile from a file descriptor.
 */
namespace OftpConnector
{
    public delegate IOftpFile OftpFileFactory(OftpFileDescriptor fileDescriptor);
}
