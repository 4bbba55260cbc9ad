using System.Linq;

namespace OftpConnector
{
    /// <summary>
    /// OFTP file for sending or receiving.
    /// </summary>
    public interface IOftpFile
    {
        /// <summary>
        /// Size of the file in bytes.
        /// </summary>
        long Size { get; }

        /// <summary>
        /// Compressed size, -1 if not supported (in send mode only).
        /// </summary>
        long CompressedSize { get; }

        /// <summary>
        /// Maximum record size.
        /// </summary>
        int MaxRecordSize { get; }

        /// <summary>
        /// End of file (in receive mode only).
        /// </summary>
        bool EndOfFile { get; }

        /// <summary>
        /// Current position (for PutNextRecord only).
        /// </summary>
        long CurrentPosition { get; set; }

        /// <summary>
        /// Get next record from file (in send mode only).
        /// </summary>
        /// <param name="buffer">Data buffer.</param>
        /// <param name="offset">Data offset in buffer.</param>
        /// <param name="maxLength">Maximum record length.</param>
        /// <returns>Actual record length.</returns>
        int GetNextRecord(out byte[] buffer, out int offset, int maxLength);

        /// <summary>
        /// Put next record to file (in receive mode only).
        /// </summary>
        /// <param name="buffer">Data buffer.</param>
        /// <param name="offset">Data offset in buffer.</param>
        /// <param name="length">Record length.</param>
        /// <returns>Actual record length.</returns>
        int PutNextRecord(byte[] buffer, int offset, int length);

        /// <summary>
        /// Finish file transfer.
        /// </summary>
        /// <returns>Finish code."</returns>
        FileFinish Finish();
    }
}
