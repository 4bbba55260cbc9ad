// Written from its callers (OftpConnection, Controller, Networker, Performer): the settings one OFTP session runs with.
using OftpConnector.control;
using OftpConnector.data;

namespace OftpConnector
{
    public sealed class OftpConfig
    {
        public bool AllowCompression { get; set; }
        public TransferMode AllowedModes { get; set; }
        public RoleCaps AllowedRoles { get; set; }
        public bool AllowRestart { get; set; }
        public int MaxBufferSize { get; set; }
        public int MaxCredits { get; set; }
        public Capabilities SpecialLogicCaps { get; set; }
        /// <summary>Milliseconds.</summary>
        public int Timeout { get; set; }
        public OftpIdCode UserId { get; set; }
        public string UserPass { get; set; }
        public string UserData { get; set; }
    }
}
