/*
 * Cipher suite codes zero to six: Off, then 3DES or AES-256 paired with SHA-1, SHA-256 or SHA-512.
 */
namespace OftpConnector.data
{
    public enum CipherSelection
    {
        Off = 0,
        On_3DES_PKCS15_SHA1 = 1,
        On_AES256_PKCS15_SHA1 = 2,
        On_3DES_PKCS15_SHA256 = 3,
        On_AES256_PKCS15_SHA256 = 4,
        On_3DES_PKCS15_SHA512 = 5,
        On_AES256_PKCS15_SHA512 = 6
    }
}
