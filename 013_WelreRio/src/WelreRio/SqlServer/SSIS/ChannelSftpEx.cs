using System;
using System.IO;
using System.Collections;
using System.Reflection;
using Flee.PublicTypes;
using Tamir.SharpSsh;
using Tamir.SharpSsh.jsch;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Wrapper for SSH session to enable SetWorkingDirectory, etc.
    /// </summary>
    internal class ChannelSftpEx : ChannelSftp, IFtpClient, IDisposable
    {
        Boolean m_ownSession = true;

        public ChannelSftpEx() : base() { }

        public void setSession(Session session, Boolean own)
        {
            this.GetType().BaseType.InvokeMember(
                "setSession",
                BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod,
                null, this, new Object[] { session });
            // When own is false, Dispose leaves the session connected for its other users.
            m_ownSession = own;
        }

        #region IFtpClient Members

        public void Dispose()
        {
            Session session = getSession();
            disconnect();
            if (session != null && m_ownSession)
            {
                if (session.isConnected())
                {
                    session.disconnect();
                }
                // Passes true so the ownership flag is reset after the session is detached.
                setSession(null, true);
            }
        }

        public void SetWorkingDirectory(String path)
        {
            cd(path);
        }

        public String GetWorkingDirectory()
        {
            return (String)pwd();
        }

        public Boolean IsDirectory(String path)
        {
            // The base method takes a SharpSsh string wrapper, not a System.String, so the path is
            // wrapped before the call.
            return (Boolean)this.GetType().BaseType.InvokeMember(
                "isRemoteDir",
                BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod,
                null, this, new Object[] { new Tamir.SharpSsh.java.String(path) });
        }

        public Int64 SendFile(String src, String dest, Boolean overwrite)
        {
            // With overwrite false, the transfer uses resume mode and continues from the existing
            // remote size. The return is always -1, meaning no byte count is reported.
            this.put(src, dest, overwrite ? OVERWRITE : RESUME);
            return -1;
        }

        public Int64 SendStream(Stream src, String dest, Boolean overwrite)
        {
            this.put(new InputStreamAdapter(src), dest, overwrite ? OVERWRITE : RESUME);
            return -1;
        }

        public Int64 ReceiveFile(String src, String dest, Boolean overwrite)
        {
            base.get(src, dest, null, overwrite ? OVERWRITE : RESUME);
            return -1;
        }

        public Stream ReceiveStream(String src)
        {
            return base.get(src);
        }

        public void SetFileTime(String file, DateTime time)
        {
            // Seconds since 1970-01-01, without converting the time zone; for example 1970-01-02
            // gives 86400. Dates past 2038 overflow int.
            int mtime = (int)(time - new DateTime(1970, 1, 1)).TotalSeconds;
            setMtime(file, mtime);
        }

        public void CreateDirectory(String directory)
        {
            mkdir(directory);
        }

        public void DeleteDirectory(String directory)
        {
            rmdir(directory);
        }

        public void DeleteFile(String file)
        {
            rm(file);
        }

        public void RenameFile(String oldFile, String newFile)
        {
            rename(oldFile, newFile);
        }

        public IFileInfo[] GetListing(String searchPath, Boolean isWildcard, Boolean includeDir)
        {
            return GetListing(searchPath, isWildcard, includeDir, false, String.Empty);
        }

        public IFileInfo[] GetListing(String searchPath, Boolean isWildcard, Boolean includeDir, Boolean recursive, String filter)
        {
            ArrayList fileList = new ArrayList();
            if (isWildcard)
            {
                // Extract directory or set to current directory if no absolute path specified.
                String directoryName = String.Empty;
                String matchName = String.Empty;

                // A path naming a directory lists everything in it. Otherwise the last segment
                // becomes the pattern, upper-cased for case-insensitive matching.
                if (!this.IsDirectory(searchPath))
                {
                    directoryName = Path.GetDirectoryName(searchPath);
                    matchName = Path.GetFileName(searchPath).ToUpper();
                }

                if (String.IsNullOrEmpty(directoryName))
                {
                    directoryName = String.IsNullOrEmpty(matchName) ? searchPath : this.GetWorkingDirectory();
                }

                // Backslashes are turned into forward slashes, because remote SFTP paths use '/'.
                directoryName = directoryName.Replace(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);

                if (String.IsNullOrEmpty(matchName))
                {
                    matchName = "*";
                }

                // For data flow stage we can exclude certain files
                IGenericExpression<Boolean> filterGeExpr = null;
                // Create the expression context.
                if (!String.IsNullOrEmpty(filter))
                {
                    ExpressionContext context = Utils.GetFLEEContext(new FileInfo());
                    // The filter is compiled once here; the same expression is then evaluated for
                    // each entry by changing its Owner.
                    filterGeExpr = context.CompileGeneric<Boolean>(filter);
                }

                _GetRemoteFiles(fileList, directoryName, matchName, includeDir, recursive, filterGeExpr);
            }
            else
            {
                // Without wildcards, the path is stat'ed directly, so a missing path throws
                // instead of returning an empty list.
                FileInfo fi = new FileInfo();
                fi.Name = Path.GetFileName(searchPath);
                fi.FullName = searchPath;
                fi.Attributes = base.lstat(searchPath);
                fileList.Add(fi);
            }

            return (IFileInfo[])fileList.ToArray(typeof(IFileInfo));
        }

        private void _GetRemoteFiles(ArrayList list, String directoryName, String matchName, Boolean includeDir, Boolean recursive, IGenericExpression<Boolean> filterExpr)
        {
            ArrayList entries = base.ls(directoryName);

            foreach (ChannelSftp.LsEntry entry in entries)
            {
                String objectName = (String)entry.getFilename();
                // Skipping "." and ".." keeps the recursion from looping on the current or parent
                // directory.
                if (objectName == "." || objectName == "..")
                {
                    continue;
                }

                FileInfo fi = new FileInfo();
                fi.Name = objectName;
                fi.Attributes = entry.getAttrs();
                fi.FullName = directoryName;
                if (!fi.FullName.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
                {
                    fi.FullName += Path.AltDirectorySeparatorChar;
                }
                fi.FullName += objectName;

                // Support standard DOS wildcards (like ? and *) regardless of network type.
                Boolean matched = Utils.IsWildcardMatch(matchName, 0, objectName.ToUpper(), 0);
                if (matched && filterExpr != null)
                {
                    // Owner is set on each entry, so the compiled expression must not be shared
                    // across threads.
                    filterExpr.Owner = fi;
                    matched = filterExpr.Evaluate();
                }

                if (fi.IsDirectory)
                {
                    if (includeDir && matched)
                    {
                        list.Add(fi);
                    }

                    // Recursion ignores the match result, so every subdirectory is searched with
                    // the same pattern and filter.
                    if (recursive)
                    {
                        _GetRemoteFiles(list, fi.FullName, matchName, includeDir, recursive, filterExpr);
                    }
                }
                else if (matched)
                {
                    list.Add(fi);
                }
            }
        }
        // The channel takes no options.
        public void SetOptions(IDictionary options)
        {
        }

        public void Close()
        {
            Dispose();
        }
        #endregion

        private class FileInfo : IFileInfo
        {
            public String Name;
            public String FullName;
            public SftpATTRS Attributes;

            public FileInfo()
            {
            }

            #region IFileInfo Members

            String IFileInfo.Name
            {
                get { return this.Name; }
            }

            String IFileInfo.FullName
            {
                get { return this.FullName; }
            }

            public Int64 Size
            {
                get { return Attributes.getSize(); }
            }

            public DateTime ModifiedTime
            {
                // The SFTP mtime is Unix time in seconds, cast to unsigned before conversion.
                get { return Util.Time_T2DateTime((UInt32)Attributes.getMTime()); }
            }

            public Boolean IsDirectory
            {
                get { return Attributes.isDir(); }
            }

            // SFTP (version 3) carries no creation time: the modification time stands for it.
            public DateTime CreatedTime
            {
                get { return ModifiedTime; }
            }

            String IFileInfo.Hash
            {
                get { return null; }
            }

            #endregion
        }

        /// <summary>
        /// Lets a .NET Stream be passed where SharpSsh expects its Java-style InputStream,
        /// forwarding calls to the wrapped stream.
        /// </summary>
        private class InputStreamAdapter : Tamir.SharpSsh.java.io.InputStream
        {
            private Stream m_stream;

            public InputStreamAdapter(Stream stream)
            {
                m_stream = stream;
            }

            /// <summary>
            /// Closes the current stream and releases any resources (such as sockets and file handles) associated with the current stream. Instead of calling this method, ensure that the stream is properly disposed.
            /// </summary>
            public override void Close()
            {
                m_stream.Close();
            }

            /// <summary>
            /// When overridden in a derived class, reads a sequence of bytes from the current stream and advances the position within the stream by the number of bytes read.
            /// </summary>
            /// <returns>
            /// The total number of bytes read into the buffer. This can be less than the number of bytes requested if that many bytes are not currently available, or zero if the end of the stream is reached.
            /// </returns>
            public override Int32 Read(Byte[] buffer, Int32 offset, Int32 count)
            {
                return m_stream.Read(buffer, offset, count);
            }

            /// <summary>
            /// While overridden in a derived class, gets a value indicating whether the current stream supports seeking.
            /// </summary>
            public override Boolean CanSeek
            {
                get
                {
                    return m_stream.CanSeek;
                }
            }

            /// <summary>
            /// When overridden in a derived class, sets the position within the current stream.
            /// </summary>
            public override Int64 Seek(Int64 offset, SeekOrigin origin)
            {
                return m_stream.Seek(offset, origin);
            }

            /// <summary>
            /// We need this to pass on to wrapped internal stream.
            /// </summary>
            public Stream Wrapped
            {
                get
                {
                    return m_stream;
                }
                set
                {
                    m_stream = value;
                }
            }
        }
    }
}
