/*
 * Frames data over an underlying stream in one direction, which is chosen at construction. In
 * wrapped mode, a writer collects bytes in dataBuf after a four-byte header gap. Commit then sends
 * them as one record whose header holds the marker 16 and the record's total length as a
 * three-byte big-endian number. A reader pulls one such record at a time into dataBuf and hands it
 * out piece by piece. Unwrapped mode passes reads and writes straight through, and Commit only
 * flushes.
 */
using System;
using System.IO;
using System.Text;

namespace OftpConnector.data
{
    public class TransmissionStream : Stream
    {
        /// <summary>
        /// Bytes at the start of each record: one marker byte plus a three-byte length, and that
        /// length counts these four bytes too.
        /// </summary>
        internal const      int                 HEADER_SIZE = 4;
        internal const      int                 HEADER_HEAD = 16;

        private readonly    Stream              mainStream;
        private readonly    bool                isReaderMode;
        private readonly    bool                isWrapped;
        /// <summary>
        /// Holds one record. It is allocated in the constructor only in wrapped mode, otherwise
        /// only by ResetBuffer.
        /// </summary>
        private             byte[]              dataBuf;
        /// <summary>
        /// Reader: payload length of the loaded record, or 0 when none is loaded. Writer: set to
        /// HEADER_SIZE by the first write of a record.
        /// </summary>
        private             int                 lastData
                                                = 0;

        /// <summary>
        /// Reader: payload bytes already handed out from the loaded record. Writer: bytes buffered
        /// so far, header gap included.
        /// </summary>
        private             int                 realSize
                                                = 0;

        /// <summary>
        /// Serves both as scratch space for an incoming header and as the lock object around
        /// dataBuf access.
        /// </summary>
        private readonly    byte[]              bufSyncObj
                                                = new byte[4];


        public              TransmissionStream(
                                                Stream              mainStream,
                                                int                 bufferSize,
                                                bool                isInput,
                                                bool                wrap = true)
        {
            this.mainStream                     = mainStream;
            this.isReaderMode                   = isInput;

            // In unwrapped mode dataBuf stays null, and Read, Write and Commit never touch it
            // then.
            if ((isWrapped = wrap))
                ResetBuffer(bufferSize);

            lastData                            =
                realSize                        = 0;
        }

        public  override    bool                CanRead
                                                {   get { return isReaderMode; }
                                                }
        public  override    bool                CanSeek
                                                {   get { return false; }
                                                }
        public  override    bool                CanWrite
                                                {   get { return !isReaderMode; }
                                                }
        /// <summary>
        /// Length and Position both report realSize, the buffered or consumed count of the current
        /// record, not a position in mainStream.
        /// </summary>
        public  override    long                Length
                                                {   get { return realSize; }
                                                }
        public  override    long                Position
                                                {   get { return realSize; }
                                                    set { throw new InvalidOperationException(); }
                                                }
        public  override    void                Flush(
                                                )
        {
            mainStream.Flush();
        }

        /// <summary>
        /// True between records in wrapped mode: no pending write and no partly read record.
        /// </summary>
        public              bool                IsBufferEnd
                                                {   get { return isWrapped && realSize == 0;  }
                                                }

        public              void                Commit (
                                                )
        {
            if (isReaderMode)
                throw new InvalidOperationException();
            
            if (isWrapped)
            {
                // Example: 256 payload bytes give realSize 260 = 0x000104, so the header becomes
                // 16, 0x00, 0x01, 0x04. Only the low three bytes of the length are kept, in
                // big-endian order on either kind of machine.
                byte[]                      sizeBytes = BitConverter.GetBytes(realSize);

                dataBuf[0]                  = (byte)HEADER_HEAD;

                if (BitConverter.IsLittleEndian)
                {
                    dataBuf[1]              = sizeBytes[2];
                    dataBuf[2]              = sizeBytes[1];
                    dataBuf[3]              = sizeBytes[0];
                }
                else
                {
                    dataBuf[1]              = sizeBytes[1];
                    dataBuf[2]              = sizeBytes[2];
                    dataBuf[3]              = sizeBytes[3];
                }

                // Header and payload go out in a single write. With nothing buffered, realSize is
                // 0 and nothing is sent, though the stream is still flushed.
                mainStream.Write(
                                                dataBuf,
                                                0,
                                                realSize);

                // Back at 0, the next Write starts a new record.
                realSize                    = 0;
            }
            Flush();
        }

        /// <summary>
        /// Replaces the buffer and drops anything buffered. The size must hold the largest record,
        /// header included.
        /// </summary>
        public              void                ResetBuffer(
                                                int                 newSize)
        {
            lock (bufSyncObj)
                dataBuf                     = new byte[newSize];
        }

        public  override    int                 Read(
                                                byte[]              data,
                                                int                 offset,
                                                int                 count)
        {
            if (!isReaderMode)
                throw new InvalidOperationException();

            if (!isWrapped)
            {
                return mainStream.Read(data, offset, count);
            }

            // A new record is fetched only when none is loaded.
            if (realSize == 0 && lastData == 0)
            {
                if (mainStream.Read(bufSyncObj, 0, HEADER_SIZE) == 0)
                    throw new EndOfStreamException();

                // Clearing the marker byte leaves the 24-bit length. After reversal on
                // little-endian machines, the header 16, 0, 1, 4 reads as 260.
                bufSyncObj[0]               = 0;
                if (BitConverter.IsLittleEndian)
                    Array.Reverse(bufSyncObj, 0, 4);

                lastData                    = BitConverter.ToInt32(bufSyncObj, 0);
                // Allowed totals are 5 to 100003, so a payload holds 1 to 99999 bytes. Anything
                // else throws IndexOutOfRangeException.
                if (lastData < 5 || lastData > 100003)
                    throw new IndexOutOfRangeException();

                lastData                    -= 4;

                lock (bufSyncObj)
                {
                    int got = 0;
                    // mainStream may return fewer bytes than asked, so reading repeats until the
                    // whole payload is in. A zero return means the stream ended mid-record.
                    while (got < lastData)
                    {
                        int n = mainStream.Read(dataBuf, got, lastData - got);
                        if (n == 0)
                            throw new EndOfStreamException();
                        got += n;
                    }
                }
            }
            else if (realSize + count > lastData)
                    throw new OverflowException();

            // In reader mode the payload sits at the start of dataBuf, so realSize is also the
            // copy offset.
            Buffer.BlockCopy(dataBuf, realSize, data, offset, count);

            realSize                        += count;

            // Once the payload is used up, both counters drop to 0, so the next Read fetches a new
            // header.
            if (realSize == lastData)
                realSize = lastData = 0;

            // In wrapped mode the full count is always reported.
            return count;
        }

        public  override    long                Seek(
                                                long                offset,
                                                SeekOrigin          origin
                                              )
        {
            throw new InvalidOperationException();
        }

        public  override    void                SetLength(
                                                long                value
                                                )
        {
            throw new InvalidOperationException();
        }

        public  override    void                Write(
                                                byte[]              data,
                                                int                 offset,
                                                int                 count
                                                )
        {
            if (isReaderMode)
                throw new InvalidOperationException();

            if (isWrapped)
            {
                lock (bufSyncObj)
                {
                    // The first write of a record skips the header bytes, which Commit fills in.
                    if (realSize == 0)
                        realSize = lastData = HEADER_SIZE;

                    // dataBuf must have room: Buffer.BlockCopy throws ArgumentException if
                    // realSize + count exceeds its length.
                    Buffer.BlockCopy(data, offset, dataBuf, realSize, count);

                    realSize        += count;
                }
            }
            else
            {
                mainStream.Write(data, offset, count);
            }
        }
    }
}
