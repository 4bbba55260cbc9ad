/*
 * Wraps a stream and, when it is a ZIP file whose end-of-central-directory record gives a nonzero
 * volume count, reads across a chain of volume files stored beside it. The constructor scans the
 * file tail for the record signature, reads the two bytes after it as the count, and rewinds. It
 * then swaps the given stream for the first volume. Read fills the caller's buffer across volumes,
 * opening the next file each time a read comes up short. Every other Stream member acts only on
 * the volume currently open.
 */
using System;
using System.IO;
using System.Text;

namespace WelreRio.SqlServer.SSIS
{
    ///  <summary>
    /// The multi-part volume reader wraps stream and if its multivolume will
    /// open next volume automatically.
    /// The zip volumes are expected to be in same folder as wrapped stream, 
    /// volume stream file names are <basefilename>.<number>.zip.
    /// </summary>
    internal sealed class MultiVolumeZip : Stream
    {
        /// <summary>
        /// The stream currently read from: first the caller's, then each opened volume in turn;
        /// OpenNextVolumeStream closes the previous one before replacing it.
        /// </summary>
        private Stream underStream;
        /// <summary>
        /// Counts the volumes opened after the first; it is compared with volumeCount both to pick
        /// the next file name and to stop Read.
        /// </summary>
        private int volumeIndex;
        private int volumeCount;
        private string volumesBaseName;

        public MultiVolumeZip(Stream inputStream)
        {
            underStream = inputStream;
            // ReadVolumesCount returns 0 for anything but a FileStream, so the cast below only
            // runs when the input is a FileStream.
            volumeCount = ReadVolumesCount();
            if (volumeCount > 0)
            {
                string filename = ((FileStream)underStream).Name;
                // For C:\data\set.zip the base is C:\data\set, which leads to set.1.zip, set.2.zip
                // and so on.
                volumesBaseName = Path.Combine(Path.GetDirectoryName(filename),
                    Path.GetFileNameWithoutExtension(filename));
                // The first volume opened is <base>.1.zip, and the caller's input stream is closed
                // at this point.
                OpenNextVolumeStream();
            }
            else
            {
                underStream = null;
            }
        }

        public int GetVolumesCount()
        {
            return volumeCount;
        }

        public override int Read(byte[] array, int offset, int count)
        {
            int n = underStream.Read(array, offset, count);
            if (volumeCount > 0)
            {
                // Trace with volumeCount 2: reading starts in .1.zip, a short read moves to
                // .2.zip, the next short read moves to <base>.zip (index now equals count), and a
                // further short read ends the loop with n below count.
                while (n < count)
                {
                    if (volumeIndex == volumeCount)
                        break;
                    volumeIndex++;
                    OpenNextVolumeStream();
                    // Bytes from the new volume go after those already read, and only the
                    // remaining count is requested.
                    n += underStream.Read(array, offset + n, count - n);
                }
            }
            return n;
        }

        public override void Close()
        {
            if (underStream != null)
                underStream.Close();
        }

        public override bool CanRead
        {
            get { return underStream.CanRead; }
        }

        public override bool CanSeek
        {
            get { return underStream.CanSeek; }
        }

        public override bool CanWrite
        {
            get { return underStream.CanWrite; }
        }

        /// <summary>
        /// Length, Position and Seek below refer to the open volume alone, not to the joined
        /// volumes.
        /// </summary>
        public override long Length
        {
            get { return underStream.Length; }
        }

        public override long Position
        {
            get
            {
                return underStream.Position;
            }
            set
            {
                underStream.Position = value;
            }
        }

        public override void Flush()
        {
            underStream.Flush();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return underStream.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            underStream.SetLength(value);
        }

        public override void Write(byte[] array, int offset, int count)
        {
            underStream.Write(array, offset, count);
        }

        private int ReadVolumesCount()
        {
            // reference: http://www.pkware.com/company/standards/appnote/appnote.txt for details of the file
            int volumesCount = 0;

            if (underStream is FileStream)
            {
                // The signature bytes are the four bytes of this constant in the machine's byte
                // order.
                byte[] endCentralDirectoryLocatorSignature = BitConverter.GetBytes(101010256);

                FileStream fs = underStream as FileStream;

                long pos = GetEndOfCentralDirectoryLocator(endCentralDirectoryLocatorSignature);
                if (pos != -1)
                {
                    // move on of signature
                    fs.Position = pos + endCentralDirectoryLocatorSignature.Length;
                    // The two bytes right after the signature are read as an unsigned 16-bit value
                    // and become the volume count.
                    byte[] buffer = new byte[2];
                    fs.Read(buffer, 0, 2);
                    volumesCount = BitConverter.ToUInt16(buffer, 0);

                }

                // Rewinds whether or not a record was found, so later reads start at the
                // beginning.
                fs.Position = 0;
            }

            return volumesCount;
        }

        private long GetEndOfCentralDirectoryLocator(byte[] endCentralDirectorySignature)
        {
            long index = -1;
            FileStream fs = (FileStream)underStream;

            // the tail scanned covers the 22 byte EOCD plus the largest possible comment.
            int maxBytes = (int)Math.Min(65600, fs.Length);
            // An empty file gives maxBytes 0, and the method returns -1 without reading.
            if (maxBytes > 0 && fs.Length >= maxBytes)
            {
                byte[] buffer = new byte[maxBytes];
                fs.Seek(-maxBytes, SeekOrigin.End);
                fs.Read(buffer, 0, maxBytes);


                // search backwards for signature
                for (int i = maxBytes - 1; i >= 0; i--)
                {
                    // Matching starts from the signature's last byte and walks backwards:
                    // buffer[i] against byte 3, then i-1, i-2 and i-3 against bytes 2, 1 and 0.
                    // Because the scan begins at the tail, the last occurrence in the file wins.
                    if (buffer[i] == endCentralDirectorySignature[3])
                    {
                        int j = 2;
                        for (; j >= 0; j--)
                        {
                            if (i - (3 - j) < 0 || buffer[i - (3 - j)] != endCentralDirectorySignature[j])
                                break;
                        }
                        if (j < 0)
                        {
                            // Turns the buffer index into the file offset of the signature's first
                            // byte. For a 100-byte file read whole, with the last byte matched at
                            // i 30, the result is 100 - 100 + 30 - 3 = 27.
                            index = fs.Length - maxBytes + i - 3;

                        }
                    }

                    if (index != -1)
                        break;
                }

            }
            return index;
        }

        private string GetNextVolumeFile()
        {
            string filePath;

            // if we are at end just return multivolume.zip
            if (volumeIndex == volumeCount)
            {
                // At the end of the chain the base name plus .zip is used; before that, the name
                // takes volumeIndex + 1, so index 0 yields .1.zip.
                filePath = volumesBaseName + ".zip";
            }
            else
            {
                filePath = string.Format("{0}.{1}.zip", volumesBaseName, volumeIndex + 1);
            }

            return filePath;
        }

        private void OpenNextVolumeStream()
        {
            // The current stream is closed before the next one is opened, so only one volume file
            // is held open at a time.
            underStream.Close();
            underStream = File.OpenRead(GetNextVolumeFile());
        }
    }
}
