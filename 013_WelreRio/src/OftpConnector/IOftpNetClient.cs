/*
 * Network connection contract exposing input and output streams, connection and security status,
 * network type, and disconnect.
 */
using System.IO;

namespace OftpConnector
{
    public interface IOftpNetClient
    {
        void Disconnect();

        Stream GetInputStream();

        Stream GetOutputStream();

        bool IsConnected { get; }

        bool IsSecure { get; }

        control.NetType NetworkType { get; }
    }
}
