// Stand-in for Tamir SharpSSH (not served): the session, the SFTP channel and the Java-style helper types that the
// runtime's SFTP channel (ChannelSftpEx) calls, handing the SSH and SFTP work on to SSH.NET (Renci.SshNet).
using System;
using System.Collections;
using System.IO;
using Renci.SshNet;
using Renci.SshNet.Sftp;

namespace Tamir.SharpSsh
{
    public static class Util
    {
        /// <summary>Seconds since 1970-01-01 as a DateTime (no time-zone conversion).</summary>
        public static DateTime Time_T2DateTime(uint time_t)
        {
            return new DateTime(1970, 1, 1).AddSeconds(time_t);
        }
    }
}

namespace Tamir.SharpSsh.java
{
    /// <summary>The library's string wrapper.</summary>
    public class String
    {
        readonly string m_value;

        public String(string value)
        {
            m_value = value;
        }

        public static implicit operator string(String value)
        {
            return value?.m_value;
        }

        public override string ToString()
        {
            return m_value;
        }
    }
}

namespace Tamir.SharpSsh.java.io
{
    /// <summary>The library's readable stream.</summary>
    public abstract class InputStream : Stream
    {
        public override bool CanRead { get { return true; } }
        public override bool CanWrite { get { return false; } }
        public override long Length { get { throw new NotSupportedException(); } }
        public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public override void Flush() { }
        public override void SetLength(long value) { throw new NotSupportedException(); }
        public override void Write(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
    }
}

namespace Tamir.SharpSsh.jsch
{
    using Tamir.SharpSsh.java.io;

    public class JSch
    {
        public Session getSession(string username, string host, int port)
        {
            return new Session(username, host, port);
        }
    }

    /// <summary>An SSH session: the SSH.NET SFTP client connected with the user's password.</summary>
    public class Session
    {
        readonly string m_username, m_host;
        readonly int m_port;
        string m_password;
        internal SftpClient Client;

        internal Session(string username, string host, int port)
        {
            m_username = username;
            m_host = host;
            m_port = port;
        }

        public void setPassword(string password)
        {
            m_password = password;
        }

        public void connect()
        {
            Client = new SftpClient(m_host, m_port, m_username, m_password);
            Client.Connect();
        }

        public bool isConnected()
        {
            return Client != null && Client.IsConnected;
        }

        public void disconnect()
        {
            if (Client == null) return;
            Client.Disconnect();
            Client.Dispose();
            Client = null;
        }
    }

    public interface SftpProgressMonitor
    {
    }

    /// <summary>A remote file's attributes.</summary>
    public class SftpATTRS
    {
        readonly SftpFileAttributes m_attributes;

        internal SftpATTRS(SftpFileAttributes attributes)
        {
            m_attributes = attributes;
        }

        public long getSize()
        {
            return m_attributes.Size;
        }

        /// <summary>Modification time in seconds since 1970-01-01.</summary>
        public int getMTime()
        {
            return (int)(m_attributes.LastWriteTimeUtc - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }

        public bool isDir()
        {
            return m_attributes.IsDirectory;
        }
    }

    /// <summary>The SFTP channel of a session; paths are relative to its working directory.</summary>
    public class ChannelSftp
    {
        public const int OVERWRITE = 0;
        public const int RESUME = 1;
        public const int APPEND = 2;

        Session m_session;

        public class LsEntry
        {
            readonly ISftpFile m_file;

            internal LsEntry(ISftpFile file)
            {
                m_file = file;
            }

            public java.String getFilename()
            {
                return new java.String(m_file.Name);
            }

            public SftpATTRS getAttrs()
            {
                return new SftpATTRS(m_file.Attributes);
            }
        }

        sealed class RemoteInputStream : InputStream
        {
            readonly Stream m_stream;

            public RemoteInputStream(Stream stream)
            {
                m_stream = stream;
            }

            public override bool CanSeek { get { return m_stream.CanSeek; } }
            public override int Read(byte[] buffer, int offset, int count) { return m_stream.Read(buffer, offset, count); }
            public override long Seek(long offset, SeekOrigin origin) { return m_stream.Seek(offset, origin); }
            public override void Close() { m_stream.Close(); base.Close(); }
        }

        SftpClient Client
        {
            get
            {
                if (m_session == null || !m_session.isConnected())
                    throw new InvalidOperationException("The channel has no connected session.");
                return m_session.Client;
            }
        }

        /// <summary>A relative path is taken from the working directory.</summary>
        string Remote(string path)
        {
            return path.StartsWith("/") ? path : Client.WorkingDirectory.TrimEnd('/') + "/" + path;
        }

        void setSession(Session session)
        {
            m_session = session;
        }

        public Session getSession()
        {
            return m_session;
        }

        /// <summary>Detaches the channel from its session, which stays connected.</summary>
        public void disconnect()
        {
            m_session = null;
        }

        public void cd(string path)
        {
            Client.ChangeDirectory(Remote(path));
        }

        public java.String pwd()
        {
            return new java.String(Client.WorkingDirectory);
        }

        bool isRemoteDir(java.String path)
        {
            return Client.Exists(Remote(path)) && Client.GetAttributes(Remote(path)).IsDirectory;
        }

        public void put(string src, string dst, int mode)
        {
            using (var stream = File.OpenRead(src))
                put(stream, dst, mode);
        }

        public void put(InputStream src, string dst, int mode)
        {
            put((Stream)src, dst, mode);
        }

        /// <summary>Overwrite replaces the remote file; resume sends only what lies past the remote file's size; append adds all.</summary>
        void put(Stream src, string dst, int mode)
        {
            SftpClient client = Client;
            dst = Remote(dst);
            bool exists = client.Exists(dst);
            if (mode == RESUME && exists)
            {
                long size = client.GetAttributes(dst).Size;
                byte[] skip = new byte[8192];
                for (long left = size; left > 0;)
                {
                    int n = src.Read(skip, 0, (int)Math.Min(skip.Length, left));
                    if (n <= 0) return;
                    left -= n;
                }
            }
            using (var remote = client.Open(dst, mode == OVERWRITE || !exists ? FileMode.Create : FileMode.Append, FileAccess.Write))
            {
                byte[] buffer = new byte[32768];
                for (int n; (n = src.Read(buffer, 0, buffer.Length)) > 0;)
                    remote.Write(buffer, 0, n);
            }
        }

        public void get(string src, string dst, SftpProgressMonitor monitor, int mode)
        {
            SftpClient client = Client;
            src = Remote(src);
            if (mode == OVERWRITE || !File.Exists(dst))
            {
                using (var local = File.Create(dst))
                    client.DownloadFile(src, local);
                return;
            }
            using (var local = new FileStream(dst, FileMode.Append, FileAccess.Write))
            using (var remote = client.OpenRead(src))
            {
                if (mode == RESUME)
                    remote.Seek(local.Length, SeekOrigin.Begin);
                remote.CopyTo(local);
            }
        }

        public InputStream get(string src)
        {
            return new RemoteInputStream(Client.OpenRead(Remote(src)));
        }

        public void setMtime(string path, int mtime)
        {
            Client.SetLastWriteTimeUtc(Remote(path), new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(mtime));
        }

        public void mkdir(string path)
        {
            Client.CreateDirectory(Remote(path));
        }

        public void rmdir(string path)
        {
            Client.DeleteDirectory(Remote(path));
        }

        public void rm(string path)
        {
            Client.DeleteFile(Remote(path));
        }

        public void rename(string oldPath, string newPath)
        {
            Client.RenameFile(Remote(oldPath), Remote(newPath));
        }

        public SftpATTRS lstat(string path)
        {
            return new SftpATTRS(Client.Get(Remote(path)).Attributes);
        }

        /// <summary>A path whose last part holds * or ? lists the entries of its folder that the pattern matches.</summary>
        public ArrayList ls(string path)
        {
            var list = new ArrayList();
            string pattern = null;
            int slash = path.LastIndexOf('/');
            if (path.IndexOfAny(new[] { '*', '?' }, slash + 1) >= 0)
            {
                pattern = "^" + System.Text.RegularExpressions.Regex.Escape(path.Substring(slash + 1)).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
                path = slash < 0 ? "." : path.Substring(0, slash + 1);
            }
            foreach (ISftpFile file in Client.ListDirectory(Remote(path)))
                if (pattern == null || System.Text.RegularExpressions.Regex.IsMatch(file.Name, pattern))
                    list.Add(new LsEntry(file));
            return list;
        }
    }
}
