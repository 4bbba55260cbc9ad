/*
 * Wraps a stream so that file metadata travels with its data. All reads, writes, seeks and flushes
 * go to m_stream. When no hash is known, m_stream is replaced by a Sha1HashingStream around the
 * original, and Hash then reports that wrapper's digest. ReadCompleted fires at most once, on the
 * first zero-byte read or on dispose, whichever comes first. One constructor copies metadata from
 * an IFileInfo. The other takes a bare stream, and PrepareToSendAsFile then fills in the name and
 * modified time for file and pipe streams.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace WelreRio.SqlServer.SSIS
{
    sealed class FileInfoStream : Stream, IFileInfo
    {
        /// <summary>
        /// This may be replaced by the hashing wrapper, while m_rstream keeps the stream originally
        /// passed in.
        /// </summary>
        private Stream m_stream;
        private readonly Stream m_rstream; // raw stream; the original stream passed to the constructor
        private readonly string m_hash;

        /// <summary>
        /// Both flags start at 0 and are flipped to 1 with Interlocked.Exchange, so only the first
        /// caller gets past each guard.
        /// </summary>
        private int m_bytes_read_raised;
        private int m_disposed;
        /// <summary>
        /// Only the bare-stream constructor sets this flag. Other instances dispose their stream.
        /// </summary>
        private readonly bool m_leave_open;
        /// <summary>
        /// This is true only for the IFileInfo constructor, and it makes DestinationPath read and
        /// write Name alone.
        /// </summary>
        private readonly bool m_apply_name_only;
        private string m_fullname;
        private string m_name;
        private long m_file_size;
        private DateTime m_modified_time;
        private DateTime m_created_time;

        public FileInfoStream(Stream stream, IFileInfo info)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");
            if (info == null)
                throw new ArgumentNullException("info");

            Name = info.Name;
            FullName = info.FullName;
            Size = info.Size;
            ModifiedTime = info.ModifiedTime;
            CreatedTime = info.CreatedTime;
            m_hash = info.Hash;
            m_rstream = stream;
            m_stream = stream;
            m_apply_name_only = true;
            // Hashing is added only when the copied info carries no hash.
            EnsureSha1Hashing();
        }

        public FileInfoStream(Stream stream, string hash = null, bool leaveOpen = false)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");
            // A pipe stream's name is used as both the short and the full name.
            if (stream is PipeStreamEx pe)
            {
                Name = pe.Name;
                FullName = pe.Name;
            }
            m_rstream = stream;
            m_stream = stream;
            m_hash = hash;
            m_leave_open = leaveOpen;
        }

        public event EventHandler ReadCompleted;

        public static FileInfoStream PrepareToSendAsFile(Stream stream)
        {
            FileInfoStream s;
            // An existing FileInfoStream is reused with its metadata untouched. Only hashing is
            // ensured.
            if (stream is FileInfoStream fs)
            {
                s = fs;
            }
            else
            {
                s = new FileInfoStream(stream);
                if (stream is System.IO.FileStream f)
                {
                    // Such an instance is not in name-only mode, so both FullName and Name become
                    // the file name. For example, "C:\\data\\a.csv" gives "a.csv" for both.
                    s.DestinationPath = Path.GetFileName(f.Name);
                    s.ModifiedTime = File.GetLastWriteTime(f.Name).ToUniversalTime();
                }
                else if (stream is PipeStreamEx pe)
                {
                    s.DestinationPath = pe.Name;
                    s.ModifiedTime = DateTime.Now.ToUniversalTime();
                }
            }
            // The check inside skips wrapping when a hash is already known or a wrapper is already
            // in place.
            s.EnsureSha1Hashing();
            return s;
        }

        public override bool CanRead
        {
            get { return m_stream.CanRead; }
        }

        public override bool CanSeek
        {
            get { return m_stream.CanSeek; }
        }

        public override bool CanWrite
        {
            get { return m_stream.CanWrite; }
        }

        public override long Length
        {
            get { return m_stream.Length; }
        }

        public override long Position
        {
            get { return m_stream.Position; }
            set { m_stream.Position = value; }
        }

        public override void Flush()
        {
            m_stream.Flush();
        }

        public override Task FlushAsync(CancellationToken cancellationToken)
        {
            return m_stream.FlushAsync(cancellationToken);
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            int result = m_stream.Read(buffer, offset, count);
            // A zero return marks the end of the stream. A call with count 0 also returns 0, so it
            // raises the event too.
            if (result == 0)
                OnReadCompleted();
            return result;
        }

        public override async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            int result = await m_stream.ReadAsync(buffer, offset, count, cancellationToken);
            if (result == 0)
                OnReadCompleted();
            return result;
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return m_stream.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            m_stream.SetLength(value);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            m_stream.Write(buffer, offset, count);
        }

        public override Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            return m_stream.WriteAsync(buffer, offset, count, cancellationToken);
        }

        protected override void Dispose(bool disposing)
        {
            // The interlocked flag makes repeated Dispose calls do nothing. The finally block
            // raises ReadCompleted even if disposing the stream throws.
            if (disposing && System.Threading.Interlocked.Exchange(ref m_disposed, 1) == 0)
            {
                try
                {
                    if (!m_leave_open)
                        m_stream?.Dispose();
                }
                finally
                {
                    OnReadCompleted();
                }
            }

            base.Dispose(disposing);
        }

        public string FullName
        {
            get { return m_fullname; }
            set { m_fullname = value; }
        }

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public long Size
        {
            get { return m_file_size; }
            set { m_file_size = value; }
        }

        public DateTime ModifiedTime
        {
            get { return m_modified_time; }
            set { m_modified_time = value; }
        }

        public bool IsDirectory
        {
            get { return false; }
        }

        public DateTime CreatedTime
        {
            get { return m_created_time; }
            set { m_created_time = value; }
        }

        public string Hash
        {
            get
            {
                // A hash supplied from outside takes priority. Otherwise the wrapper's digest is
                // shown as lowercase, dash-separated hex, so bytes AB 01 give "ab-01". Without a
                // wrapper, the result is null.
                if (!string.IsNullOrEmpty(m_hash))
                    return m_hash;
                var hash = (m_stream as Sha1HashingStream)?.Hash;
                return hash == null ? null : BitConverter.ToString(hash).ToLower();
            }
        }

        public string DestinationPath
        {
            get { return m_apply_name_only ? Name : FullName; }
            // Outside name-only mode, the full value is stored and Name gets its last segment. For
            // example, "dir/sub/x.txt" gives FullName "dir/sub/x.txt" and Name "x.txt".
            set
            {
                if (m_apply_name_only)
                {
                    Name = value;
                }
                else
                {
                    FullName = value;
                    Name = string.IsNullOrEmpty(value) ? value : Path.GetFileName(value);
                }
            }
        }

        public bool CanFlush
        {
            // This reports true unless the original stream is a PipeStreamEx, and setting it
            // affects only that case.
            get { return (m_rstream as PipeStreamEx)?.CanFlush ?? true; }
            set
            {
                if (m_rstream is PipeStreamEx pe)
                    pe.CanFlush = value;
            }
        }

        public Stream Wrapped
        {
            // Returns the stream passed to the constructor, even when a hashing wrapper sits in
            // front of it.
            get { return m_rstream; }
        }

        private void EnsureSha1Hashing()
        {
            if (string.IsNullOrEmpty(m_hash) && !(m_stream is Sha1HashingStream))
                m_stream = new Sha1HashingStream(m_stream);
        }

        private void OnReadCompleted()
        {
            // The exchange ensures the handler runs at most once, even under concurrent reads and
            // dispose.
            if (System.Threading.Interlocked.Exchange(ref m_bytes_read_raised, 1) == 0)
                ReadCompleted?.Invoke(this, EventArgs.Empty);
        }
    }
}
