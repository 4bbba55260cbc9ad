/*
 * Envelope format: none is zero and CMS is one.
 */
namespace OftpConnector.data
{
    public enum EnvelopeFormat
    {
        No = 0,
        CMS = 1
    }
}
