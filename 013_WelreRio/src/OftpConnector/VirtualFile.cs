/*
 * Wraps another IOftpFile and forwards position, sizes, record reads and writes and Finish to it
 * unchanged, adding the file descriptor and the format taken from it.
 */
namespace OftpConnector {
    public class VirtualFile : IOftpFile {
        private readonly IOftpFile internalFile;
        private readonly data.FileFormat format;
        private readonly OftpFileDescriptor descriptor;

        internal VirtualFile(IOftpFile internalFile, OftpFileDescriptor descriptor, bool isOfficial) {
            this.internalFile = internalFile;
            // Format is read from the descriptor once, at construction.
            format = descriptor.Format;
            this.descriptor = descriptor;
        }

        public long CurrentPosition {
            get => internalFile.CurrentPosition;
            set => internalFile.CurrentPosition = value;
        }

        public bool EndOfFile { get => internalFile.EndOfFile; }

        public long Size { get => internalFile.Size; }

        /// <summary>
        /// Reports the compressed size of the inner file.
        /// </summary>
        public long CompressedSize => internalFile.CompressedSize;

        public int MaxRecordSize => internalFile.MaxRecordSize;

        public data.FileFormat Format => format;

        /// <summary>
        /// Each read of this property returns a new 20-byte array.
        /// </summary>
        public byte[] Signature => new byte[20];

        public FileFinish Finish() {
            // Whether the session switches roles is decided by the inner file's result.
            return internalFile.Finish();
        }

        public OftpFileDescriptor Descriptor => descriptor;

        public int GetNextRecord(out byte[] buffer, out int offset, int maxLength) {
            // The caller receives the inner file's buffer and offset as they are.
            return internalFile.GetNextRecord(out buffer, out offset, maxLength);
        }

        public int PutNextRecord(byte[] buffer, int offset, int length) {
            return internalFile.PutNextRecord(buffer, offset, length);
        }
    }
}
