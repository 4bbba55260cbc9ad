/*
 * Role capability codes; Both equals Initiator and Responder combined bitwise.
 */
namespace OftpConnector.control
{
    public enum RoleCaps
    {
        Initiator = 1,
        Responder = 2,
        Both = 3
    }
}
