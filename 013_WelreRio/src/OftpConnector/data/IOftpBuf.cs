// Written from its callers (Bufs, ExchangeBuffer, Networker): marks the classes that define an OFTP command buffer.
namespace OftpConnector.data
{
    public interface IOftpBuf
    {
    }
}
