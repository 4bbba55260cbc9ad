/*
 * Capability levels with explicit codes: None one, Required two, Supported three.
 */
namespace OftpConnector.control
{
    public enum Capabilities
    {
        None = 1,
        Supported = 3,
        Required = 2
    }
}
