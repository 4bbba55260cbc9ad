// Written from its callers (OftpConnection, OftpFileFactory, VirtualFile, OftpSession): what describes one file sent or received.
using OftpConnector.data;

namespace OftpConnector
{
    public sealed class OftpFileDescriptor
    {
        public string DatasetName { get; set; }
        public FileFormat Format { get; set; }
        public OftpDateTime DateTime { get; set; }
        public long RestartPos { get; set; }
        public CipherSelection Cipher { get; set; }
        public CompressionType Compression { get; set; }
        public string Description { get; set; }
        public EnvelopeFormat Envelope { get; set; }
        public SecurityLevel SecurityLevel { get; set; }
        public OftpIdCode Destination { get; set; }
        public OftpIdCode Originator { get; set; }
        public bool ShouldSign { get; set; }
        /// <summary>True when this side sends the file.</summary>
        public bool IsSource { get; set; }
    }
}
