/*
 * Adapts one file on disk to IOftpFile, opened either for reading or for writing; reads fill one
 * reused buffer, writes go straight to the stream, and Finish closes it and reports whether roles
 * should switch.
 */
using System;
using System.IO;
using OftpConnector.control;
using OftpConnector.data;

namespace OftpConnector {
    public class PlainFile : IOftpFile {
        private FileStream fileStream;
        private byte[] buffer;
        private bool switchRole;

        public PlainFile(string path, bool forReading, bool swap = false) {
            // Reading needs an existing file; writing creates the file or truncates one already
            // there.
            fileStream = forReading ? File.OpenRead(path) : new FileStream(path, FileMode.Create, FileAccess.Write);
            switchRole = swap;
        }

        #region Реализация IOftpFile

        public long CurrentPosition {
            get => fileStream.Position;
            set => fileStream.Position = value;
        }

        public bool EndOfFile => fileStream.Position == fileStream.Length;

        public long Size => fileStream.Length;

        public long CompressedSize => fileStream.Length;

        public int MaxRecordSize => (int)fileStream.Length;

        public FileFinish Finish() {
            fileStream.Flush();
            fileStream.Close();
            buffer = null;
            return switchRole ? FileFinish.ConrimedSwitch : FileFinish.Confirmed;
        }

        public int GetNextRecord(out byte[] buffer, out int offset, int maxLength) {
            // Clamps the request to the bytes left, e.g. length 1000, position 900, maxLength 512
            // gives 100; at end of file it is 0 and Read returns 0.
            maxLength = (int)Math.Min(maxLength, fileStream.Length - fileStream.Position);
            if (this.buffer == null || this.buffer.Length < maxLength)
                this.buffer = new byte[maxLength];

            // The caller gets the shared buffer, so its contents are overwritten by the next call.
            buffer = this.buffer;
            offset = 0;

            return fileStream.Read(this.buffer, 0, maxLength);
        }

        public int PutNextRecord(byte[] buffer, int offset, int length) {
            fileStream.Write(buffer, offset, length);
            return length;
        }

        #endregion
    }
}
