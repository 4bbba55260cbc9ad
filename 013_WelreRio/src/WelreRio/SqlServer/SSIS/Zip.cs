/*
 * Builds and reads zip archives through SharpZipLib, taking input either from separator-delimited
 * file specifications or from a single stream. Compress opens the output on TargetStream or a new
 * file at Target, writes either the one SourceStream entry or every file matched by each spec in
 * Source, and optionally deletes the sources afterward. Decompress opens SourceStream or the
 * Source file, wraps it as multi-volume when volumes are detected, and then either copies the
 * first entry into TargetStream or extracts entries beneath Target. Set the properties and assign
 * Log before either call, because Log is invoked without a null check.
 */
using System;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;
using ICSharpCode.SharpZipLib.Core;

namespace WelreRio.SqlServer.SSIS
{
    sealed class Zip : IDisposable
    {
        #region Declarations

        /// <summary>
        /// Receives each progress message and each logged error message.
        /// </summary>
        public delegate void LogHandler(string message);
        /// <summary>
        /// Ten labels indexed 0 to 9, the same range of levels that ZipOutputStream.SetLevel
        /// accepts.
        /// </summary>
        public static readonly object[] Compressions = {"Stored (no compression)","Store but still calculate CRC","Fastest compression","Faster compression","Fast compression","Medium fast compression","Medium compression","Medium compression","Good compression","Better compression"};

        /// <summary>
        /// Must be assigned before Compress or Decompress, since every call site invokes it
        /// directly.
        /// </summary>
        public LogHandler Log;

        int compressionLevel;
        string password;
        string source;
        Stream sourceStream;
        bool includeSubfolders;
        bool removeSource;
        string target;
        Stream targetStream;
        bool overwriteExisting;
        /// <summary>
        /// Copied into AESKeySize of each written entry; in SharpZipLib 0 means no AES, and 128 or
        /// 256 select the key size.
        /// </summary>
        int encryptionType;

        /// <summary>
        /// Shared by every copy in this instance and created on first use by GetCopyBuffer, so one
        /// instance must not run two operations at once.
        /// </summary>
        byte[] copyBuffer;

        #endregion

        #region Public methods

        public Zip()
        {

        }

        public void Dispose()
        {
        }

        public void Compress()
        {
            // When Source is empty but the input is a file stream, its file name is used instead,
            // so RemoveSource can still delete that file afterward.
            string src = this.Source;

            if (string.IsNullOrEmpty(src) && sourceStream is System.IO.FileStream)
            {
                src = ((System.IO.FileStream)this.sourceStream).Name;
            }

            // Disposal closes the zip stream; a caller-supplied TargetStream stays open because
            // OpenZipOutputStream clears IsStreamOwner.
            using (ZipOutputStream stream = OpenZipOutputStream())
            {
                stream.SetLevel(this.CompressionLevel);
                stream.Password = this.Password;
                // Dynamic lets an entry switch to Zip64 headers only when its sizes exceed the
                // classic 4 GB limits.
                stream.UseZip64 = ICSharpCode.SharpZipLib.Zip.UseZip64.Dynamic;

                // A source stream takes precedence over Source and is closed even when compression
                // throws.
                if (this.sourceStream != null)
                {
                    try
                    {
                        CompressSourceStream(stream);
                    }
                    finally
                    {
                        sourceStream.Close();
                    }
                }
                else
                {
                    // Stays false when no spec matched any file, which makes the call fail instead
                    // of leaving an empty archive.
                    bool some = false;

                    // Source may hold several specs joined by FILES_SEPARATOR; empty pieces
                    // between separators are dropped.
                    foreach (string s in src.Split(Constants.FILES_SEPARATOR, StringSplitOptions.RemoveEmptyEntries))
                    {
                        // The transform is rooted at the folder part of the spec, so entry names
                        // are relative to it: spec C:\data\*.csv and file C:\data\sub\a.csv give
                        // "sub/a.csv". A spec with no directory separator makes LastIndexOfAny
                        // return -1, and Substring then throws.
                        ZipNameTransform znt = new ZipNameTransform(Path.GetFullPath(s.Substring(0, s.LastIndexOfAny(Constants.DIRECTORY_SEPARATOR.ToCharArray()))));

                        string[] fileNames = Utils.GetFilesForSpec(s, this.includeSubfolders);

                        foreach (string fileName in fileNames)
                        {
                            ZipEntry entry = new ZipEntry(znt.TransformFile(fileName).Trim());

                            FileInfo fi = new FileInfo(fileName);
                            entry.DateTime = fi.LastWriteTime;
                            entry.ExternalFileAttributes = (int)fi.Attributes;

                            // Declaring the size before PutNextEntry lets the library decide in
                            // advance whether this entry needs Zip64 headers.
                            entry.Size = fi.Length;
                            entry.AESKeySize = this.EncryptionType;
                            stream.PutNextEntry(entry);

                            using (System.IO.FileStream fs = File.OpenRead(fileName))
                            {
                                StreamUtils.Copy(fs, stream, GetCopyBuffer());
                            }

                            this.Log(String.Format(Res.Zip.LogCompressedFile_1P, fileName));

                            some = true;
                        }
                    }

                    if (!some)
                    {
                        throw new Exception(Res.Zip.SourceInvalid);
                    }
                }

                // Finish writes the central directory; without it the archive cannot be listed or
                // extracted.
                stream.Finish();
                stream.Close();
            }

            // Removal runs only after the archive has been completed, so an exception during
            // compression leaves the sources untouched. Removal errors are logged, not thrown, and
            // the first one stops removal of the remaining specs.
            if (this.RemoveSource)
            {
                try
                {
                    foreach (string s in src.Split(Constants.FILES_SEPARATOR, StringSplitOptions.RemoveEmptyEntries))
                    {
                        string[] fileNames = Utils.GetFilesForSpec(s, this.includeSubfolders);

                        foreach (string fileName in fileNames)
                        {
                            File.Delete(fileName);
                        }

                        // After the matched files are deleted, the spec itself is removed when it
                        // names a folder (recursively only with IncludeSubfolders, so a non-empty
                        // folder otherwise fails and is logged) or a single file.
                        if (Directory.Exists(s))
                        {
                            Directory.Delete(s, this.includeSubfolders);
                        }
                        else if (File.Exists(s))
                        {
                            File.Delete(s);
                        }

                        this.Log(String.Format(Res.Zip.LogRemovedSource_1P, s));
                    }
                }
                catch (Exception ex)
                {
                    this.Log(ex.Message);
                }
            }
        }

        public void Decompress()
        {
            using (ZipInputStream stream = OpenInputStream())
            {
                stream.Password = this.Password;

                ZipEntry entry;

                // A FileStream target is closed, its folder becomes Target, and extraction continues
                // into the folder below; any other target stream receives only the first entry.
                if (this.TargetStream != null)
                {
                    if (DecompressToStream(stream))
                    {
                        return;
                    }
                }

                // Directory entries are not extracted; their folders are created when the files
                // inside them are written.
                while ((entry = stream.GetNextEntry()) != null)
                {
                    if (entry.IsFile)
                    {
                        // Stream encrypted, length and crc are not valid until auth is retrieved
                        if (entry.CompressionMethod == CompressionMethod.Stored && (entry.Flags & (int)GeneralBitFlags.Descriptor) != 0)
                        {
                            AdjustCrcAndLengthFromAESFooter(stream, entry);
                        }

                        // The result is ignored, so a skipped or failed entry does not stop
                        // extraction of the rest.
                        DecompressEntry(stream, entry, this.Target);
                    }
                }
            }
        }

        #endregion

        #region Properties

        public int CompressionLevel
        {
            get { return this.compressionLevel; }
            set { this.compressionLevel = value; }
        }

        public string Password
        {
            get { return this.password; }
            set { this.password = value; }
        }

        public string Source
        {
            get { return this.source; }
            set { this.source = value; }
        }

        public Stream SourceStream
        {
            get { return this.sourceStream; }
            set { this.sourceStream = value; }
        }

        public bool IncludeSubfolders
        {
            get { return this.includeSubfolders; }
            set { this.includeSubfolders = value; }
        }

        public bool RemoveSource
        {
            get { return this.removeSource; }
            set { this.removeSource = value; }
        }

        public string Target
        {
            get { return this.target; }
            set { this.target = value; }
        }

        public Stream TargetStream
        {
            get { return this.targetStream; }
            set { this.targetStream = value; }
        }

        public bool OverwriteExisting
        {
            get { return this.overwriteExisting; }
            set { this.overwriteExisting = value; }
        }

        public int EncryptionType
        {
            get { return encryptionType; }
            set { encryptionType = value; }
        }

        #endregion

        #region Support methods

        /// <summary>
        /// Returns false when the entry is rejected for escaping the target or when its folder
        /// cannot be created; it returns true otherwise, including when an existing file is kept
        /// because overwriting is off.
        /// </summary>
        bool DecompressEntry(Stream stream, ZipEntry entry, string target)
        {
            string name;

            // The root is stripped from an absolute entry name, so "C:\logs\a.txt" becomes
            // "logs\a.txt" under the target.
            if (Path.IsPathRooted(entry.Name))
            {
                string root = Path.GetPathRoot(entry.Name);
                string relFileName = entry.Name.Substring(root.Length);
                name = Path.Combine(Path.GetDirectoryName(relFileName), Path.GetFileName(entry.Name));
            }
            else
            {
                name = entry.Name;
            }

            // Without subfolders every entry is flattened into Target, so files with the same name
            // from different folders collide, and the later one overwrites or is skipped.
            if (!this.IncludeSubfolders)
            {
                name = Path.GetFileName(name);
            }

            string fulltarget = Path.Combine(target, name);
            string fullTargetPath = Path.GetFullPath(fulltarget);

            // The check runs on the fully resolved path so ".." segments are caught: "..\x.txt"
            // under C:\out resolves to C:\x.txt and is rejected.
            if (!IsInsideFolder(fullTargetPath, target))
            {
                this.Log(String.Format("Skipped entry {0}: its path lies outside the target folder.", entry.Name));
                return false;
            }

            string dirname = Path.GetDirectoryName(fullTargetPath);

            // The overwrite check applies only when the folder already existed; in a folder just
            // created the file cannot exist yet.
            if (!Directory.Exists(dirname))
            {
                try
                {
                    Directory.CreateDirectory(dirname);
                }
                catch (Exception ex)
                {
                    this.Log(ex.Message);
                    return false;
                }
            }
            else if (File.Exists(fulltarget) && !this.OverwriteExisting)
            {
                this.Log(String.Format(Res.Zip.LogSkippedFileOverwrite_1P, entry.Name));
                return true;
            }

            // An empty name creates no file, yet the entry still counts as handled.
            if (!String.IsNullOrEmpty(name))
            {
                using (FileStream outFileStream = File.Create(fulltarget))
                {
                    ulong totalBytes = 0;
                    byte[] buffer = GetCopyBuffer();
                    while (true)
                    {
                        int bytesRead = stream.Read(buffer, 0, buffer.Length);
                        if (bytesRead == 0)
                        {
                            break;
                        }

                        // Handle case where the actuall entry size is >4GB, but the
                        // entry.Size value is incorrectly truncated to size%4GB.
                        // see http://support.microsoft.com/kb/976422/en
                        // If this happens, switch to Zip64 in order to be able to read the whole stream.
                        totalBytes += (uint)bytesRead;
                        // Size -1 means the header gave no size, which is the only case in which
                        // the stream is switched to Zip64.
                        if (entry.Size == -1 && totalBytes > uint.MaxValue)
                        {
                            entry.ForceZip64();
                        }

                        outFileStream.Write(buffer, 0, bytesRead);
                    }
                }

                // The timestamp is set after the file stream is disposed; writing through the
                // stream afterward would replace it with the current time.
                File.SetLastWriteTime(fulltarget, entry.DateTime);
                this.Log(String.Format(Res.Zip.LogDecompressedFile_1P, entry.Name));
            }

            return true;
        }

        /// <summary>
        /// An empty folder means the current directory, and the folder itself counts as inside.
        /// Comparison ignores case, and the appended separator keeps C:\out2 from matching C:\out.
        /// </summary>
        static bool IsInsideFolder(string fullPath, string folder)
        {
            string baseDir = Path.GetFullPath(String.IsNullOrEmpty(folder) ? "." : folder);
            string trimmedBase = baseDir.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            if (String.Equals(fullPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar), trimmedBase, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return fullPath.StartsWith(trimmedBase + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
        }

        byte[] GetCopyBuffer()
        {
            // Allocated once at 8192 bytes and reused by every later copy.
            if (copyBuffer == null)
            {
                copyBuffer = new byte[8192];
            }
            return copyBuffer;
        }

        ZipOutputStream OpenZipOutputStream()
        {
            ZipOutputStream stream = null;
            // A caller-supplied stream is wrapped without ownership; otherwise Target is created
            // or truncated and the file is owned, and closed, by the zip stream.
            if (this.TargetStream != null)
            {
                stream = new ZipOutputStream(this.TargetStream);
                stream.IsStreamOwner = false;
            }
            else
            {
                stream = new ZipOutputStream(File.Create(this.Target));
            }
            return stream;
        }

        /// <summary>
        /// Only file, pipe and file-info streams carry a name for the entry; any other stream type
        /// is refused. A file stream is named relative to its own folder, so the entry name is just
        /// the file name, while a pipe entry is stamped with the current time.
        /// </summary>
        void CompressSourceStream(ZipOutputStream stream)
        {
            ZipEntry newEntry;

            if (sourceStream is FileStream)
            {
                string fileName = ((System.IO.FileStream)this.sourceStream).Name;
                ZipNameTransform znt = new ZipNameTransform(Path.GetFullPath(fileName.Substring(0, fileName.LastIndexOfAny(Constants.DIRECTORY_SEPARATOR.ToCharArray()))));
                newEntry = new ZipEntry(znt.TransformFile(fileName));

                FileInfo fi = new FileInfo(fileName);
                newEntry.DateTime = fi.LastWriteTime;
                newEntry.ExternalFileAttributes = (int)fi.Attributes;
                newEntry.Size = fi.Length;
            }
            else if (sourceStream is PipeStreamEx)
            {
                PipeStreamEx ps = (PipeStreamEx)sourceStream;
                newEntry = new ZipEntry(ps.Name);
                newEntry.DateTime = DateTime.Now;
            }
            else if (sourceStream is FileInfoStream)
            {
                FileInfoStream ps = (FileInfoStream)sourceStream;
                newEntry = new ZipEntry(ps.Name);
                newEntry.DateTime = ps.ModifiedTime;
            }
            else
            {
                throw new Exception(Res.Zip.UnnamedTargetStreamError);
            }

            newEntry.AESKeySize = this.EncryptionType;
            stream.PutNextEntry(newEntry);
            StreamUtils.Copy(this.sourceStream, stream, GetCopyBuffer());

            this.Log(String.Format(Res.Zip.LogCompressedFile_1P, newEntry.Name));
        }

        ZipInputStream OpenInputStream()
        {
            // SourceStream takes precedence over the Source file; the multi-volume wrapper
            // replaces the base stream only when it reports at least one volume.
            Stream baseStream = this.SourceStream ?? File.OpenRead(this.Source);

            MultiVolumeZip mvz = new MultiVolumeZip(baseStream);
            if (mvz.GetVolumesCount() > 0)
            {
                baseStream = mvz;
            }

            return new ZipInputStream(baseStream);
        }

        /// <summary>
        /// Returns an archive reader with the password already applied; the caller walks entries
        /// with GetNextEntry and must dispose the reader.
        /// </summary>
        public ZipInputStream GetDecompressStream()
        {
            ZipInputStream zipInputStream = OpenInputStream();
            zipInputStream.Password = this.Password;
            return zipInputStream;
        }

        /// <summary>
        /// True tells Decompress that extraction is finished. For a FileStream target it returns
        /// false, so every entry is then extracted into that file's folder and the file itself is
        /// left in place.
        /// </summary>
        bool DecompressToStream(ZipInputStream stream)
        {
            bool deleteTarget = true;

            if (this.TargetStream is System.IO.FileStream)
            {
                deleteTarget = false;
                this.Target = System.IO.Path.GetDirectoryName(((System.IO.FileStream)this.TargetStream).Name);
                this.TargetStream.Close();
            }
            else
            {
                ZipEntry entry = stream.GetNextEntry();

                StreamUtils.Copy(stream, this.TargetStream, GetCopyBuffer());

                this.Log(String.Format(Res.Zip.LogDecompressedFile_1P, entry.Name));
            }

            return deleteTarget;
        }

        /// <summary>
        /// Reflection reads the raw input stream and the inflater buffer from private fields of the
        /// base inflater stream class. It then scans for the data descriptor to correct the entry's
        /// CRC and sizes, and finally writes the compressed and uncompressed lengths back into the
        /// stream's private fields.
        /// </summary>
        void AdjustCrcAndLengthFromAESFooter(ZipInputStream stream, ZipEntry entry)
        {
            // Stream encrypted, length and crc are not valid until auth is retrieved
            // so we need to properly adjust the crc and length from the footer
            Stream baseStream = (Stream)stream.GetType().BaseType.InvokeMember("baseInputStream", System.Reflection.BindingFlags.GetField | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, stream, new object[] { });
            ICSharpCode.SharpZipLib.Zip.Compression.Streams.InflaterInputBuffer inflaterInputBuffer = (ICSharpCode.SharpZipLib.Zip.Compression.Streams.InflaterInputBuffer)stream.GetType().BaseType.InvokeMember("inputBuffer", System.Reflection.BindingFlags.GetField | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, stream, new object[] { });

            long restorePosition = baseStream.Position;
            // Stepping back by the bytes still buffered places the scan at the first byte of entry
            // data the zip stream has not yet consumed.
            baseStream.Position -= inflaterInputBuffer.Available;

            // 0x08074b50 is the zip data descriptor signature, which BitConverter turns into its
            // four little-endian bytes.
            byte[] signature = BitConverter.GetBytes(0x08074b50);
            long offset = 0;
            byte[] size = new byte[8];

            while (true)
            {
                long count = SearchBytes(baseStream, signature);
                if (count == -1)
                {
                    break;
                }
                // offset counts data bytes from the scan start to the signature: 100 data bytes
                // followed by the signature give count 104, and offset 100.
                offset += (count - signature.Length);

                // After the signature come 4 CRC bytes and two 4-byte sizes (12 bytes), or two
                // 8-byte sizes with Zip64 (20 bytes).
                int footerSize = 12;
                baseStream.Read(size, 0, 4);
                entry.Crc = BitConverter.ToInt32(size, 0);

                if (entry.LocalHeaderRequiresZip64)
                {
                    footerSize += 8;
                    baseStream.Read(size, 0, 8);
                    entry.CompressedSize = BitConverter.ToInt64(size, 0);
                    baseStream.Read(size, 0, 8);
                    entry.Size = BitConverter.ToInt64(size, 0);
                }
                else
                {
                    baseStream.Read(size, 0, 4);
                    entry.CompressedSize = BitConverter.ToInt32(size, 0);
                    baseStream.Read(size, 0, 4);
                    entry.Size = BitConverter.ToInt32(size, 0);
                }

                // A real descriptor is identified by its compressed size equalling the number of
                // data bytes scanned; otherwise the signature bytes occurred inside the data.
                if (entry.CompressedSize == offset)
                {
                    break;
                }

                // The false match is discarded: the footer bytes are rewound and the signature
                // length added back, so a false hit at byte 40 leaves offset 44 and the next hit
                // is measured onward from there.
                entry.Size = entry.Crc = entry.CompressedSize = -1;
                baseStream.Position -= footerSize;
                offset += signature.Length;
            }
            baseStream.Position = restorePosition;

            // The lengths are written back only when the last candidate was accepted, so the
            // stream then reads exactly CompressedSize bytes for this entry.
            if (entry.Crc != -1)
            {
                stream.GetType().BaseType.InvokeMember("rawLen", System.Reflection.BindingFlags.SetField | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, stream, new object[] { entry.CompressedSize });
                stream.GetType().InvokeMember("size", System.Reflection.BindingFlags.SetField | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, stream, new object[] { entry.Size });
            }
        }

        /// <summary>
        /// Returns the number of bytes consumed up to and including the signature, or -1 at end of
        /// stream, leaving the stream just past the match. A mismatch after the first byte un-reads
        /// that byte so it can start a new match: reading 50 50 4B 07 08 returns 5. This needs a
        /// seekable stream.
        /// </summary>
        int SearchBytes(Stream stream, byte[] signature)
        {
            int count = 0, i;
            bool found = false;

            while (!found)
            {
                found = true;
                for (i = 0; i < signature.Length; i++)
                {
                    int b = stream.ReadByte();
                    if (b == -1)
                        return -1;

                    count++;

                    if (b != signature[i])
                    {
                        found = false;
                        if (signature[i] == signature[0])
                            break;
                        count--;
                        stream.Position--;
                        break;
                    }
                }
            }
            return count;
        }

        #endregion
    }
}
