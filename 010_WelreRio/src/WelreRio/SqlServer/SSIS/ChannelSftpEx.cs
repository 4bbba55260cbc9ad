/*
 * Adapts a SharpSsh SFTP channel to IFtpClient by mapping each file operation onto the inherited
 * channel commands. Two base members that are not public, setSession and isRemoteDir, are reached
 * through reflection. A listing either stats a single path or walks a remote directory. In the
 * walk, names are matched against an upper-cased wildcard pattern and, optionally, a Flee boolean
 * expression evaluated against each entry's FileInfo. Dispose closes the channel and, when the
 * session is owned, disconnects the session too.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using Tamir.SharpSsh.jsch;
using Tamir.SharpSsh.java;
using Tamir.SharpSsh.java.io;
using Ciloci.Flee;

namespace WelreRio.SqlServer.SSIS
{
    class ChannelSftpEx : ChannelSftp, IFtpClient
    {
        /// <summary>
        /// Tells Dispose whether to disconnect the session as well; setSession sets it.
        /// </summary>
        bool m_ownSession = true;

        #region class FileInfo
        /// <summary>
        /// A listing entry built from an SFTP name and its SftpATTRS. Size, ModifiedTime and
        /// IsDirectory read Attributes on every access, so Attributes must be set before they are
        /// used.
        /// </summary>
        class FileInfo : IFileInfo
        {
            public string Name;
            public string FullName;
            public SftpATTRS Attributes;

            #region IFileInfo Members

            string IFileInfo.Name
            {
                get { return Name; }
            }

            string IFileInfo.FullName
            {
                get { return FullName; }
            }

            public long Size
            {
                get { return Attributes.getSize(); }
            }

            public DateTime ModifiedTime
            {
                // The modification time is a Unix time_t, read as uint and converted by
                // Util.Time_T2DateTime.
                get { return Util.Time_T2DateTime((uint)Attributes.getMTime()); }
            }

            public bool IsDirectory
            {
                get { return Attributes.isDir(); }
            }
            #endregion
        }
        #endregion


        #region class InputStreamAdapter
        /// <summary>
        /// Lets a .NET Stream be passed where SharpSsh's put expects its Java-style InputStream.
        /// Reads, seeks and Close go straight to the wrapped stream.
        /// </summary>
        class InputStreamAdapter : InputStream
        {
            private Stream m_stream;

            public InputStreamAdapter(Stream stream)
            {
                m_stream = stream;
            }
            
            public override void Close()
            {
                m_stream.Close();
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                return m_stream.Read(buffer, offset, count);
            }

            public override bool CanSeek
            {
                get { return m_stream.CanSeek; }
            }

            public override long Seek(long offset, SeekOrigin origin)
            {
                return m_stream.Seek(offset, origin);
            }
            
            public Stream Wrapped
            {
                get { return m_stream; }
                set { m_stream = value; }
            }
        }
        #endregion


        public ChannelSftpEx() : base()
        {
        }

        public void setSession(Session session, bool own)
        {
            // The base setSession is not public, so it is invoked by reflection on the base type
            // of the runtime type, which is ChannelSftp when the instance is a ChannelSftpEx.
            GetType().BaseType.InvokeMember("setSession", 
                BindingFlags.InvokeMethod | BindingFlags.NonPublic | BindingFlags.Instance, null, this, new object[] { session });
            m_ownSession = own;
        }


        #region IFtpClient Members

        public void Dispose()
        {
            // The session is read before disconnect so that it can still be closed afterwards. It
            // is only disconnected and cleared when this channel owns it.
            Session session = getSession();
            disconnect();
            if (session != null && m_ownSession)
            {
                if (session.isConnected())
                    session.disconnect();
                // Clearing through setSession also resets the ownership flag to true.
                setSession(null, true);
            }
        }

        public void SetWorkingDirectory(string path)
        {
            cd(path);
        }

        public string GetWorkingDirectory()
        {
            return (string)pwd();
        }

        public bool IsDirectory(string path)
        {
            // isRemoteDir takes SharpSsh's own String type, so the path is wrapped before the
            // reflective call.
            return (bool)GetType().BaseType.InvokeMember("isRemoteDir",
                BindingFlags.InvokeMethod | BindingFlags.NonPublic | BindingFlags.Instance, null, this, new object[] { new Tamir.SharpSsh.java.String(path) });
        }

        public long SendFile(string src, string dest, bool overwrite)
        {
            // When overwrite is false, RESUME mode is used, which continues a partial transfer
            // instead of replacing the file. The method returns -1, not a byte count.
            put(src, dest, overwrite ? OVERWRITE : RESUME);            
            return -1;
        }

        public long SendStream(object src, string dest, bool overwrite)
        {
            put(new InputStreamAdapter((Stream)src), dest, overwrite ? OVERWRITE : RESUME);            
            return -1;
        }

        public long ReceiveFile(string src, string dest, bool overwrite)
        {
            get(src, dest, null, overwrite ? OVERWRITE : RESUME);
            return -1;
        }

        public object ReceiveStream(string src)
        {
            return get(src);
        }

        public void SetFileTime(string file, DateTime time)
        {
            // Seconds since the Unix epoch, taken without any time-zone conversion, so a local
            // time is used as if it were UTC. One day after the epoch gives 86400, and the result
            // must fit in an int.
            int t = (int)(time - new DateTime(1970,1,1)).TotalSeconds;
            setMtime(file, t);
        }

        public void CreateDirectory(string directory)
        {
            mkdir(directory);
        }

        public void DeleteDirectory(string directory)
        {
            rmdir(directory);
        }

        public void DeleteFile(string file)
        {
            rm(file);
        }

        public void RenameFile(string oldFile, string newFile)
        {
            rename(oldFile, newFile);
        }

        public IFileInfo[] GetListing(string searchPath, bool isWildcard, bool includeDir)
        {
            IFtpClient client = this;
            // Calls the full overload without recursion or a filter.
            return client.GetListing(searchPath, isWildcard, includeDir, false, string.Empty);
        }

        public IFileInfo[] GetListing(string searchPath, bool isWildcard, bool includeDir, bool recursive, string filter)
        {
            ArrayList list = new ArrayList();

            // Wildcard mode lists a directory and filters its entries. Otherwise the path is taken
            // literally and stat'd as a single entry.
            if (isWildcard)
            {
                string directoryName = string.Empty;
                string matchName = string.Empty;

                if (!IsDirectory(searchPath))
                {
                    directoryName = Path.GetDirectoryName(searchPath);
                    matchName = Path.GetFileName(searchPath).ToUpper();
                }

                // A bare pattern such as *.txt has no directory part, so it is listed from the
                // working directory. A directory path keeps searchPath itself.
                if (string.IsNullOrEmpty(directoryName))
                    directoryName = string.IsNullOrEmpty(matchName) ? searchPath : GetWorkingDirectory();

                // Path.GetDirectoryName returns backslashes on Windows, so they are turned back
                // into forward slashes for the remote side.
                directoryName = directoryName.Replace(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);

                // Listing a whole directory matches every name.
                if (string.IsNullOrEmpty(matchName))
                    matchName = "*";

                IGenericExpression<bool> fleeExpression = null;
                if (!string.IsNullOrEmpty(filter))
                {
                    // The Flee expression is compiled once against a blank FileInfo and later
                    // bound to each entry through Owner.
                    ExpressionContext context = Utils.GetFLEEContext(new FileInfo());
                    fleeExpression = context.CompileGeneric<bool>(filter);
                }

                _GetRemoteFiles(list, directoryName, matchName, includeDir, recursive, fleeExpression);
            }
            else
            {
                FileInfo info = new FileInfo();
                info.Name = Path.GetFileName(searchPath);
                info.FullName = searchPath;
                // lstat describes a symbolic link itself, not what it points to.
                info.Attributes = lstat(searchPath);
                list.Add(info);
            }
            return (IFileInfo[])list.ToArray(typeof(IFileInfo));
        }

        void _GetRemoteFiles(ArrayList list, string directoryName, string matchName, bool includeDir, bool recursive, IGenericExpression<bool> filterExpr)
        {
            ArrayList alObjects = ls(directoryName);
            foreach (ChannelSftp.LsEntry o in alObjects)
            {
                string name = (string)o.getFilename();
                // Skips the self and parent entries, which would otherwise make recursion loop.
                if (name == "." || name == "..") continue;

                FileInfo info = new FileInfo();
                info.Name = name;
                info.Attributes = o.getAttrs();

                info.FullName = directoryName;
                // Adds a slash only when one is missing, so both / and /a join cleanly: /a plus b
                // gives /a/b.
                if (!info.FullName.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
                    info.FullName += Path.AltDirectorySeparatorChar;
                info.FullName += name;

                // Both the pattern and the name are upper-cased, which makes the match
                // case-insensitive.
                bool match = Utils.IsWildcardMatch(matchName, 0, name.ToUpper(), 0);
                if (match && filterExpr != null)
                {
                    // The filter runs only for names that already matched the wildcard.
                    filterExpr.Owner = info;
                    match = filterExpr.Evaluate();
                }

                if (info.IsDirectory)
                {
                    if (includeDir && match)
                        list.Add(info);
                    // Recursion does not depend on the match, so subdirectories rejected by the
                    // pattern or the filter are still searched, with the same pattern at every
                    // depth.
                    if (recursive)
                        _GetRemoteFiles(list, info.FullName, matchName, includeDir, true, filterExpr);
                }
                else
                {
                    if (match)
                        list.Add(info);
                }
            }
        }
        #endregion
    }
}
