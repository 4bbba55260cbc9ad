/*
 * Transfer direction modes encoded as the character codes 'B', 'R' and 'S'.
 */
namespace OftpConnector.data
{
    public enum TransferMode
    {
        Both = 'B',
        ReceiverOnly = 'R',
        SenderOnly = 'S'
    }
}
