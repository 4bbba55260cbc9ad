/*
 * Security levels; EncryptedSigned equals Encrypted and Signed combined bitwise.
 */
namespace OftpConnector.data
{
    public enum SecurityLevel
    {
        None = 0,
        Encrypted = 1,
        Signed = 2,
        EncryptedSigned = 3
    }
}
