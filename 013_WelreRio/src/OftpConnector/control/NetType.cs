/*
 * Network transport kinds TCP/IP, X.25 and ISDN, numbered from zero.
 */
namespace OftpConnector.control
{
    public enum NetType
    {
        TCPIP,
        X25,
        ISDN
    }
}
