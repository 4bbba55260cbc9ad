/*
 * Yes and No are encoded as the character codes of 'Y' and 'N'.
 */
namespace OftpConnector.data
{
    public enum Confirmation
    {
        Yes = 'Y',
        No = 'N'
    }
}
