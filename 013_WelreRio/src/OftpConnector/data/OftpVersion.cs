/*
 * Protocol version codes 1, 2, 4 and 5 for versions 1.2, 1.3, 1.4 and 2.0.
 */
namespace OftpConnector.data
{
    // OFTP version

    public enum OftpVersion
    {
        OFTP_12 = 0x01,
        OFTP_13 = 0x02,
        OFTP_14 = 0x04,
        OFTP_20 = 0x05
    }
}
