/*
 * Presents a split ZIP archive as one readable stream. The constructor searches the given file
 * stream for the last occurrence of the four bytes of 0x06054b50 and reads the 16-bit value right
 * after them as a volume count. If that count is above zero, the passed stream is closed and the
 * first numbered volume beside it is opened instead. Read then fills the caller's buffer from the
 * current volume and moves on to the next file whenever that volume runs out, ending with the
 * final part named by its own suffix. MulticastData only holds buffer state and counters.
 */
using System;
using Math = System.Math;
using System.IO;
namespace WelreRio.SqlServer.SSIS
{
    internal sealed class MultiVolumeZip : Stream
    {
        /// <summary>
        /// A count of zero leaves _inp null, and Close tolerates that.
        /// </summary>
        public MultiVolumeZip(Stream inp)
        {
            _inp = inp;
            _volumesCount = GetMultiVolumeInfo();
            if(_volumesCount > 0)
            {
                // The cast holds because a non-zero count can only come from the FileStream branch
                // of GetMultiVolumeInfo. Volume names are built from this file's directory and its
                // name without extension.
                string fileName = ((FileStream)_inp).Name;
                _fileNameNoExt = Path.Combine(Path.GetDirectoryName(fileName), Path.GetFileNameWithoutExtension(fileName));
                // _volumeNoCurrent is still 0 here, so Valid closes the passed stream and opens
                // the volume whose name carries the number 1.
                Valid();
            }
            else
            {
                _inp = null;
            }
        }

        public int GetVolumesCount()
        {
            return _volumesCount;
        }

        override public int Read(byte[] buffer, int offset, int count)
        {
            int n = _inp.Read(buffer, offset, count);
            if(_volumesCount > 0)
            {
                // Keeps opening volumes until the request is filled or the final part runs out.
                // With a count of 2: number 1 is already open from the constructor. The first
                // shortfall moves to number 2. The second moves to the final-suffix file, because
                // the index now equals the count. A further shortfall stops the loop and returns a
                // short count.
                while(n < count)
                {
                    if(_volumeNoCurrent == _volumesCount)
                        break ;
                    _volumeNoCurrent++;
                    Valid();
                    n += _inp.Read(buffer, offset + n, count - n);
                }
            }
            return n;
        }

        public override void Close()
        {
            if(_inp != null)
                _inp.Close();
        }

        public override bool CanRead
        {
            get
            {
                return _inp.CanRead;
            }
        }
        public override bool CanSeek
        {
            get
            {
                return _inp.CanSeek;
            }
        }
        public override bool CanWrite
        {
            get
            {
                return _inp.CanWrite;
            }
        }
        /// <summary>
        /// Length, Position and Seek act on the current volume only, not on the archive as a whole.
        /// </summary>
        public override long Length
        {
            get
            {
                return _inp.Length;
            }
        }
        public override long Position
        {
            get
            {
                return _inp.Position;
            }
            set
            {
                _inp.Position = value;
            }
        }

        public override void Flush()
        {
            _inp.Flush();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return _inp.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            _inp.SetLength(value);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            _inp.Write(buffer, offset, count);
        }

        private int GetMultiVolumeInfo()
        {
            int kol = 0;
            if(_inp is FileStream)
            {
                // GetBytes uses the machine's byte order, and LastIndexOf matches the bytes in
                // that array order.
                byte[] sig = BitConverter.GetBytes(0x06054b50);
                FileStream fs = (FileStream)_inp;
                long p = LastIndexOf(sig);
                if(p != -1)
                {
                    fs.Position = p + sig.Length;
                    byte[] temp = new byte[2];
                    fs.Read(temp, 0, 2);
                    kol = BitConverter.ToUInt16(temp, 0);
                }
                // Rewinds so the stream is back at its start after the probe.
                fs.Position = 0;
            }
            return kol;
        }

        private long LastIndexOf(byte[] b)
        {
            long res = -1;
            FileStream fs = (FileStream)_inp;
            // At most the last 65600 bytes are searched. A shorter file is read whole, and an
            // empty file yields -1.
            int size = (int)Math.Min(65600, fs.Length);
            if(size > 0 && fs.Length >= size)
            {
                byte[] bf = new byte[size];
                fs.Seek(fs.Length - size, SeekOrigin.Begin);
                fs.Read(bf, 0, size);
                // Scans backwards for the pattern's last byte, then checks the three bytes before
                // it, so the first hit found is the last occurrence. Example: a length of 100
                // gives a size of 100, and a match whose last byte sits at i = 50 returns 100 -
                // 100 + 50 - 3 = 47, the offset of the pattern's first byte.
                for(int i = size - 1; i >= 0; i--)
                {
                    if(bf[i] == b[3])
                    {
                        int j = 2;
                        while(j >= 0)
                        {
                            if(i - (3 - j) < 0 || bf[i - (3 - j)] != b[j])
                                break;
                            j--;
                            if(j < 0)
                            {
                                res = fs.Length - size + i - 3;
                            }
                        }
                    }
                    if(res != -1)
                        break;
                }
            }
            return res;
        }

        private string PartitionName()
        {
            string fn;
            // The part whose index equals the count uses a fixed suffix. Every other part formats
            // its index plus one into the name.
            if(_volumeNoCurrent == _volumesCount)
            {
                fn = _fileNameNoExt + af.S.A.bme(-516247503);
            }
            else
            {
                fn = string.Format(af.S.A.bme(-516271616), _fileNameNoExt, _volumeNoCurrent + 1);
            }
            return fn;
        }

        private void Valid()
        {
            // Closes the current stream before opening the next name, so each switch leaves only
            // one volume open.
            _inp.Close();
            _inp = File.OpenRead(PartitionName());
        }

        Stream _inp;
        int _volumeNoCurrent;
        int _volumesCount;
        string _fileNameNoExt;
    }

    public class MulticastData
    {
        public MulticastData()
        {
        }

        internal WelreRio.SqlServer.SSIS.Patch.IDTSBufferR RawBuffer;

        internal int BufferSentRowsCount;

        internal int BufferProcessedRowsCount;

        internal int BufferRowsCount;

        /// <summary>
        /// volatile makes every read of the flag see the latest write from any thread.
        /// </summary>
        internal volatile bool BufferValid;

        internal FinishedCounter SharedCounter;
    }

}
