/*
 * Numeric reasons for refusing or failing a file. Zero means none. One to six cover name,
 * destination, origin, record format, record length and size. Eleven to twenty-three cover counts,
 * access, direction, security and compression. Ninety-nine is unspecified.
 */
namespace OftpConnector.data
{
    public enum FileReasonCode
    {
        None = 0,
        InvalidFilename = 1,
        InvalidDestination = 2,
        InvalidOrigin = 3,
        UnsupportedStorageRecordFormat = 4,
        UnsupportedMaximumRecordLength = 5,
        TooBigFileSize = 6,
        InvalidRecordCount = 11,
        InvalidByteCount = 12,
        AccessMethodFailure = 13,
        RefusedFileDirection = 14,
        UnsupportedCipherSuite = 15,
        NotAllowedEncryptedFile = 16,
        NotAllowedUnecryptedFile = 17,
        NotAllowedCompression = 18,
        NotAllowedSignedFile = 19,
        NotAllowedUnsigned = 20,
        InvalidFileSignature = 21,
        FailedFileDscryption = 22,
        FailedFileDecompression = 23,
        Unspecified = 99
    }
}
