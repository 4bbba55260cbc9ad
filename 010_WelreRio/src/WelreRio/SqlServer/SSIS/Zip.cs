using System;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;
using ICSharpCode.SharpZipLib.Core;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Zips files or a stream into an archive, or extracts one, as set by the properties. Log is
    /// called without a null check, so it must be assigned before Compress or Decompress.
    /// </summary>
    internal class Zip : IDisposable
    {
        public delegate void LogHandler(string message);
        public LogHandler Log;

        private int m_compressionLevel;
        private string m_password;
        private string m_source;
        private Stream m_sourceStream;
        private bool m_includeSubfolders;
        private bool m_removeSource;
        private string m_target;
        private Stream m_targetStream;
        private bool m_overwriteExisting;
        private int m_encryptionType;

        private byte[] m_buffer;

        public void Dispose()
        {
        }

        public void Compress()
        {
            string source = Source;

            // When only a FileStream is given, its file name becomes the source, so RemoveSource
            // can delete that file afterwards.
            if (string.IsNullOrEmpty(source) && SourceStream is FileStream)
            {
                FileStream fileStreamSource = (FileStream)SourceStream;
                source = fileStreamSource.Name;
            }

            using (ZipOutputStream output = _GetCompressTarget())
            {
                output.SetLevel(CompressionLevel);
                output.Password = Password;
                // Zip64 headers are always written, so entries over 4 GB do not fail; readers must
                // support Zip64.
                output.UseZip64 = UseZip64.On;

                // do some processing to compress a source stream data
                if (SourceStream != null)
                {
                    try
                    {
                        _CompressSourceStream(output);
                    }
                    finally
                    {
                        // The source stream is closed even when compression fails, so the caller
                        // cannot reuse it.
                        SourceStream.Close();
                    }
                }
                else
                {
                    bool filesFound = false;
                    // Source is a "|" separated list of file specs with empty parts dropped, e.g.
                    // "C:\in\*.csv|C:\logs\a.txt".
                    string[] paths = source.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string path in paths)
                    {
                        // Every spec needs a directory separator; the part before the last one is
                        // the base, so a file C:\in\sub\x.csv under C:\in\*.csv is stored as
                        // sub/x.csv.
                        string basePath = Path.GetFullPath(path.Substring(0, path.LastIndexOfAny("\\/".ToCharArray())));
                        ZipNameTransform transformer = new ZipNameTransform(basePath);

                        string[] files = Utils.GetFilesForSpec(path, IncludeSubfolders);
                        foreach (string file in files)
                        {
                            string zipEntryName = transformer.TransformFile(file).Trim();
                            ZipEntry entry = new ZipEntry(zipEntryName);
                            FileInfo fi = new FileInfo(file);
                            entry.DateTime = fi.LastWriteTime;
                            entry.ExternalFileAttributes = (int)fi.Attributes;
                            entry.Size = fi.Length;
                            // EncryptionType is passed through as the AES key size of each entry.
                            entry.AESKeySize = EncryptionType;
                            output.PutNextEntry(entry);

                            // don't want to see any warnings
                            using (FileStream fileStream = File.OpenRead(file))
                            {
                                StreamUtils.Copy(fileStream, output, _GetBuffer());
                            }

                            Log(String.Format(Res.Zip.LogCompressedFile_1P, file));
                            filesFound = true;
                        }
                    }

                    // Checked over all specs together; the target archive has already been created
                    // when this throws.
                    if (!filesFound)
                    {
                        throw new Exception(Res.Zip.SourceInvalid);
                    }
                }

                output.Finish();
                // Finish writes the central directory; a caller's TargetStream stays open because
                // the zip stream does not own it.
                output.Close();
            }

            // delete sources after compression
            if (RemoveSource)
            {
                // Sources are removed only after the archive is closed, so a failed compression
                // skips removal. Removal errors are logged, not thrown, so a finished archive
                // still counts as success.
                try
                {
                    string[] paths = source.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string path in paths)
                    {
                        string[] files = Utils.GetFilesForSpec(path, IncludeSubfolders);
                        foreach (string file in files)
                        {
                            File.Delete(file);
                        }

                        // delete folder including all subfolders
                        if (Directory.Exists(path))
                        {
                            // Without IncludeSubfolders the delete is not recursive and fails on a
                            // folder that still has content; that error is logged.
                            Directory.Delete(path, IncludeSubfolders);
                        }
                        else if (File.Exists(path))
                        {
                            File.Delete(path);
                        }

                        Log(string.Format(Res.Zip.LogRemovedSource_1P, path));
                    }
                }
                catch (Exception ex)
                {
                    Log(ex.Message);
                }
            }
        }

        public void Decompress()
        {
            using (ZipInputStream input = _GetDecompressSource())
            {
                input.Password = Password;

                if (TargetStream != null)
                {
                    // For a FileStream target this returns false after closing it and setting
                    // Target to its folder; extraction then continues into files below.
                    if (_DecompressToTargetStream(input))
                        return;
                }

                // do some processing to decompress source stream
                ZipEntry entry;
                while ((entry = input.GetNextEntry()) != null)
                {
                    if (entry.IsFile)
                    {
                        // Bit 3 means the sizes follow the data. Stored data has no end marker, so
                        // the sizes are recovered by scanning ahead before extracting.
                        if (entry.CompressionMethod == CompressionMethod.Stored && (entry.Flags & 8) != 0)
                        {
                            // Let's check if we're dealing with a file that has a Stored compression method but has the 3rd bit
                            // of the Flags set.
                            _FixEntry(input, entry);
                        }

                        _ExtractZipFile(input, entry, Target);
                    }
                }
            }
        }

        public int CompressionLevel
        {
            get { return m_compressionLevel; }
            set { m_compressionLevel = value; }
        }

        public string Password
        {
            get { return m_password; }
            set { m_password = value; }
        }

        public string Source
        {
            get { return m_source; }
            set { m_source = value; }
        }

        public Stream SourceStream
        {
            get { return m_sourceStream; }
            set { m_sourceStream = value; }
        }

        public bool IncludeSubfolders
        {
            get { return m_includeSubfolders; }
            set { m_includeSubfolders = value; }
        }

        public bool RemoveSource
        {
            get { return m_removeSource; }
            set { m_removeSource = value; }
        }

        public string Target
        {
            get { return m_target; }
            set { m_target = value; }
        }

        public Stream TargetStream
        {
            get { return m_targetStream; }
            set { m_targetStream = value; }
        }

        public bool OverwriteExisting
        {
            get { return m_overwriteExisting; }
            set { m_overwriteExisting = value; }
        }

        public int EncryptionType
        {
            get { return m_encryptionType; }
            set { m_encryptionType = value; }
        }

        /// <summary>
        /// Ten captions, one per level 0 to 9, so a list index can serve as CompressionLevel.
        /// </summary>
        public static readonly object[] Compressions = new object[] { "None", "Super fast", "Fast", "Normal", "Maximum (portable)", "Maximum (enhanced deflate)", "Maximum (1)", "Maximum (2)", "Maximum (3)", "Maximum (4)" };

        /// <summary>
        /// Returns false when the entry lies outside the target or its folder cannot be created; a
        /// file kept because OverwriteExisting is off still returns true.
        /// </summary>
        private bool _ExtractZipFile(Stream inputStream, ZipEntry entry, string targetDir)
        {
            string fileName;
            // A rooted name loses its root so it stays under targetDir, e.g. "C:\x\y.txt" becomes
            // "x\y.txt".
            if (Path.IsPathRooted(entry.Name))
            {
                string rootName = Path.GetPathRoot(entry.Name);
                string entryName = entry.Name.Substring(rootName.Length);
                fileName = Path.Combine(Path.GetDirectoryName(entryName), Path.GetFileName(entry.Name));
            }
            else
            {
                fileName = entry.Name;
            }

            if (!IncludeSubfolders)
            {
                // Flattens folders, so entries with the same file name in different folders land
                // on the same target file.
                fileName = Path.GetFileName(fileName);
            }

            string target = Path.Combine(targetDir, fileName);

            // entry must resolve to a location inside the target folder
            string baseDir = Path.GetFullPath(string.IsNullOrEmpty(targetDir) ? "." : targetDir);
            // The trailing separator stops a sibling such as "C:\out2" from passing as inside
            // "C:\out"; the case-insensitive comparison matches Windows paths.
            string basePrefix = baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()) ? baseDir : baseDir + Path.DirectorySeparatorChar;
            string fullTarget = Path.GetFullPath(Path.Combine(baseDir, fileName));
            if (!fullTarget.StartsWith(basePrefix, StringComparison.OrdinalIgnoreCase)
                && !string.Equals(fullTarget, baseDir, StringComparison.OrdinalIgnoreCase))
            {
                Log(String.Format("Entry '{0}' resolves outside of the target folder and was skipped.", entry.Name));
                return false;
            }

            // make all potential folders
            string directorName = Path.GetDirectoryName(Path.GetFullPath(target));
            // A file can only exist already when its folder did, so the overwrite check sits in
            // the else branch.
            if (!Directory.Exists(directorName))
            {
                try
                {
                    Directory.CreateDirectory(directorName);
                }
                catch (Exception ex)
                {
                    Log(ex.Message);
                    return false;
                }
            }
            else if (File.Exists(target) && !OverwriteExisting)
            {
                Log(String.Format(Res.Zip.LogSkippedFileOverwrite_1P, entry.Name));
                return true;
            }

            // fix empty file or folder name
            if (!string.IsNullOrEmpty(fileName))
            {
                using (FileStream targetStream = File.Create(target))
                {
                    // A ulong counter does not overflow past 4 GB; Zip64 is forced once an entry
                    // of unknown size (-1) passes uint.MaxValue bytes.
                    ulong totalRead = 0;
                    byte[] data = _GetBuffer();

                    while (true)
                    {
                        int read = inputStream.Read(data, 0, data.Length);
                        if (read == 0)
                            break;

                        totalRead += (uint)read;

                        // detect zip 64 on the fly
                        if (entry.Size == -1 && totalRead > uint.MaxValue)
                        {
                            entry.ForceZip64();
                        }

                        targetStream.Write(data, 0, read);
                    }
                }

                // Set after the file is closed, since writing and closing would otherwise replace
                // this time.
                File.SetLastWriteTime(target, entry.DateTime);

                Log(String.Format(Res.Zip.LogDecompressedFile_1P, entry.Name));
            }

            return true;
        }

        private byte[] _GetBuffer()
        {
            if (m_buffer == null)
            {
                // One buffer serves every copy on this instance, so calls on one Zip object must
                // not run at the same time.
                m_buffer = new byte[0x1000]; // 4Kb
            }

            return m_buffer;
        }

        /// <summary>
        /// Gets output stream for compression.
        /// </summary>
        /// <returns>Output stream for compression.</returns>
        private ZipOutputStream _GetCompressTarget()
        {
            ZipOutputStream output = null;

            if (TargetStream != null)
            {
                output = new ZipOutputStream(TargetStream);
                // The caller keeps ownership of TargetStream; closing the archive leaves it open.
                output.IsStreamOwner = false;
            }
            else
            {
                // File.Create replaces an existing archive; OverwriteExisting is not consulted
                // here.
                output = new ZipOutputStream(File.Create(Target));
            }

            return output;
        }

        /// <summary>
        /// Gets input stream for decompression.
        /// </summary>
        /// <returns>Input stream for decompression.</returns>
        private ZipInputStream _GetDecompressSource()
        {
            // Verify sources.
            Stream stream = SourceStream != null ? SourceStream : File.OpenRead(Source);
            
            // Check for multivolume file.
            MultiVolumeZip mvz = new MultiVolumeZip(stream);
            if (mvz.GetVolumesCount() > 0)
            {
                stream = mvz;
            }

            return new ZipInputStream(stream);
        }

        /// <summary>
        /// Copies entries from <see cref="ZipInputStream"/> to <see cref="Stream"/>.
        /// </summary>
        /// <param name="input">Decompress source stream.</param>
        /// <returns>Returns true if any streaming has been done.</returns>
        private bool _DecompressToTargetStream(ZipInputStream input)
        {
            bool retVal = true;

            if (TargetStream is FileStream)
            {
                retVal = false;
                Target = Path.GetDirectoryName(((FileStream)TargetStream).Name);
                TargetStream.Close();
            }
            else
            {
                // Only the first entry goes to a non-file TargetStream; later entries are not
                // read.
                ZipEntry entry = input.GetNextEntry();

                // don't want to see any warnings
                StreamUtils.Copy(input, TargetStream, _GetBuffer());
                Log(String.Format(Res.Zip.LogDecompressedFile_1P, entry.Name));
            }

            return retVal;
        }

        /// <summary>
        /// Compresses inpout <see cref="Stream"/> to <see cref="ZipOutputStream"/>.
        /// </summary>
        /// <param name="output">Destination output stream.</param>
        private void _CompressSourceStream(ZipOutputStream output)
        {
            ZipEntry entry = null; // create destination zip entry

            // settings if has real file
            if (SourceStream is FileStream)
            {
                FileStream fileStreamSource = (FileStream)SourceStream;
                string file = fileStreamSource.Name;
                // The entry is named relative to the file's own folder, e.g. "C:\in\a.txt" is
                // stored as "a.txt".
                string basePath = Path.GetFullPath(file.Substring(0, file.LastIndexOfAny("\\/".ToCharArray())));
                ZipNameTransform transformer = new ZipNameTransform(basePath);
                entry = new ZipEntry(transformer.TransformFile(file));
                FileInfo fi = new FileInfo(file);
                entry.DateTime = fi.LastWriteTime;
                entry.ExternalFileAttributes = (int)fi.Attributes;
                entry.Size = fi.Length;
            }
            else // generic settings
            {
                // A plain stream has no name or file time, so a fixed name and the current time
                // are used; its size is not set in advance.
                entry = new ZipEntry("Data.Stream");
                entry.DateTime = DateTime.Now;
            }
            entry.AESKeySize = EncryptionType;
            output.PutNextEntry(entry);

            StreamUtils.Copy(SourceStream, output, _GetBuffer());
            Log(String.Format(Res.Zip.LogCompressedFile_1P, entry.Name));
        }

        /// <summary>
        /// Fixes central directory sizes.
        /// Currently method determines central directory signature location manually.
        /// ZipInputStream doesn't provide events for total unzipped size, that's why this code
        /// needs to be explicit - reflection is very expansive in time.
        /// </summary>
        /// <param name="zipStream">Zip input stream.</param>
        /// <param name="entry">Zip entry.</param>
        private void _FixEntry(ZipInputStream zipStream, ZipEntry entry)
        {
            // get the input stream of zip
            Stream inputStream = (Stream)zipStream.GetType().BaseType.InvokeMember("baseInputStream", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.GetField, null, zipStream, new object[] { });

            // get the inflator buffer of zip
            ICSharpCode.SharpZipLib.Zip.Compression.Streams.InflaterInputBuffer inflaterBuffer = (ICSharpCode.SharpZipLib.Zip.Compression.Streams.InflaterInputBuffer)zipStream.GetType().BaseType.InvokeMember("inputBuffer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.GetField, null, zipStream, new object[] { });

            // unreaded buffer not included into stream position, so need to make position correct
            long currentPosition = inputStream.Position;
            // The two fields read above are private SharpZipLib fields found by name. Bytes the
            // inflater has buffered were read but not consumed; stepping back by them reaches the
            // true start of the entry data, so the stream must be seekable.
            inputStream.Position -= inflaterBuffer.Available;

            // siginature is four bytes and MUST be present. We take advantage of 
            // [entry size][entry csize][entry crc] being compacted together to one 12 byte block.
            // Look up data descriptor signature code.
            byte[] signatureByte = BitConverter.GetBytes(0x08074B50);

            long sizeTotal = 0;
            byte[] buffer = new byte[8];
            while (true)
            {
                long searchPos = _FindSignature(inputStream, signatureByte);
                if (searchPos == -1) // not found anymore
                {
                    break;
                }

                // The search result counts the 4 signature bytes, so they are taken off to get the
                // data length, e.g. a result of 104 adds 100.
                sizeTotal += searchPos - signatureByte.Length;
                int toZeroPosIfWrong = 12; // signature(4)+crc(4)+csize(4)

                // read crc
                inputStream.Read(buffer, 0, 4);
                entry.Crc = (long)BitConverter.ToInt32(buffer, 0);

                // detect zip 64 on the fly
                if (entry.LocalHeaderRequiresZip64)
                {
                    toZeroPosIfWrong += 8;
                    inputStream.Read(buffer, 0, 8);
                    entry.CompressedSize = (long)BitConverter.ToInt64(buffer, 0);
                    inputStream.Read(buffer, 0, 8);
                    entry.Size = (long)BitConverter.ToInt64(buffer, 0);
                }
                else // read sizes
                {
                    inputStream.Read(buffer, 0, 4);
                    entry.CompressedSize = (long)BitConverter.ToInt32(buffer, 0);
                    inputStream.Read(buffer, 0, 4);
                    entry.Size = (long)BitConverter.ToInt32(buffer, 0);
                }

                // compare compressed size
                if (entry.CompressedSize == sizeTotal)
                {
                    // A real descriptor states a compressed size equal to the bytes before it.
                    break; // size matches, we're done
                }
                else // invalidate everything
                {
                    // Otherwise the signature bytes were entry data: -1 marks the sizes unknown,
                    // the stream returns to just after the signature, and its 4 bytes are counted
                    // as data before searching on.
                    entry.CompressedSize = entry.Size = entry.Crc = -1;
                    // seek back 
                    inputStream.Position -= toZeroPosIfWrong;
                    sizeTotal += signatureByte.Length;
                }
            }

            // Restores the position the zip reader expects, so it then reads the entry with the
            // corrected sizes.
            inputStream.Position = currentPosition;

            // set with correct sizes if found
            if (entry.Crc != -1)
            {
                // set private fields
                zipStream.GetType().BaseType.InvokeMember("csize", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.SetField, null, zipStream, new object[] { entry.CompressedSize });
                // csize is set on the base type and size on ZipInputStream itself, each on the
                // type that declares it.
                zipStream.GetType().InvokeMember("size", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.SetField, null, zipStream, new object[] { entry.Size });
            }
        }

        /// <summary>
        /// Searches for signature in the stream.
        /// Search is very DUMB. Signatures should be short and should be unique.
        /// This method doesn't handle situations where signatures overlap.
        /// </summary>
        /// <param name="inputStream">Stream to find signature in.</param>
        /// <param name="signature">Signature to find.</param>
        /// <returns>Signature position. -1 if not found.</returns>
        private int _FindSignature(Stream inputStream, byte[] signature)
        {
            // index counts bytes consumed, so a hit returns the distance from the start position
            // to just past the signature, e.g. 4 when it starts right there; the stream must be
            // seekable.
            int index = 0;
            bool found = false;
            while (!found) // fail is on EOF
            {
                found = true;
                foreach (byte signatureByte in signature)
                {
                    int thisByte = inputStream.ReadByte();

                    // not found at all, case for 0x0000000 for example
                    if (thisByte == -1)
                    {
                        return -1;
                    }

                    index++;

                    if (thisByte != signatureByte) // not equal
                    {
                        found = false;
                        // first byte doesn't match
                        if (signatureByte == signature[0])
                        {
                            break;
                        }
                        else // go back one byte and try again
                        {
                            index--; // forget this byte
                            // Stepping back lets the mismatched byte be tried as the first byte of
                            // a new match.
                            inputStream.Position -= 1;
                            break;
                        }
                    }
                }
            }

            return index;
        }
    }
}
