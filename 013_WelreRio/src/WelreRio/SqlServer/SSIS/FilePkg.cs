/*
 * Compresses or decompresses one file or stream with SharpZipLib, using a gzip, bzip2 or deflate
 * ("Unix") codec stream, or copies the bytes unchanged when CompressionType is None. Callers set
 * the public fields before calling Compress or Decompress. Log must be set as well, because both
 * methods call it without a null check. Each method wraps one end of the copy in the codec stream
 * that CompressionType selects, then copies through a shared 32 KB buffer. Decompress can instead
 * add the decoded stream to ArchiveEnumerableResult as a named entry rather than writing it out.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.BZip2;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using ICSharpCode.SharpZipLib.GZip;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class FilePkg : IDisposable
    {
        public delegate void LogHandler(string msg);

        public LogHandler Log;

        public enum CompressionTypes { GZip, BZip2, Unix, None };
        public CompressionTypes CompressionType;

        public string Source;
        public Stream SourceStream;
        public bool RemoveSource;

        public string Target;
        public Stream TargetStream;

        public void Dispose()
        {
        }
        public void Compress()
        {
            // When Source is empty, the name of a FileStream source is used for logging and
            // removal. For any other stream it stays empty, so nothing is logged and File.Exists
            // rejects it, leaving the stream untouched.
            string source = string.IsNullOrEmpty(Source) ? (SourceStream as FileStream)?.Name ?? Source : Source;
            Stream sourceStream = SourceStream ?? File.OpenRead(Source);

            Stream targetStream = TargetStream ?? File.Create(Target);
            try
            {
                targetStream = CreateZipOutputStream(targetStream);

                // A caller-supplied target wrapped in a codec has IsStreamOwner cleared. Closing
                // the wrapper below then writes out the compressed trailer while the caller's
                // stream stays open.
                if (TargetStream != null && CompressionType != CompressionTypes.None)
                {
                    Utils.SetProperty(targetStream, ("IsStreamOwner"), false);
                }

                StreamUtils.Copy(sourceStream, targetStream, GetBuffer());

                if (!string.IsNullOrEmpty(source))
                    Log(string.Format(Res.Zip.LogCompressedFile_1P, source));
            }
            finally
            {
                // Closing the compressing wrapper first flushes its trailer to the target. The
                // source may only be deleted once both streams are closed. A caller-supplied
                // target with no wrapper stays open.
                if (targetStream != TargetStream)
                    targetStream.Close();
                sourceStream.Close();
            }
            // Removal only runs after a successful copy, since an exception from the copy skips
            // this block. A failed delete is logged instead of thrown.
            if (RemoveSource && File.Exists(source))
            {
                try
                {
                    File.Delete(source);
                    Log(string.Format(Res.Zip.LogRemovedSource_1P, source));
                }
                catch (Exception ex)
                {
                    Log(ex.Message);
                }
            }
        }

        public void Decompress()
        {
            string source = string.IsNullOrEmpty(Source) ? (SourceStream as FileStream)?.Name ?? Source : Source;
            // With None, the type is inferred from the source extension. An unrecognised extension
            // leaves it None, which gives a plain copy.
            if (CompressionType == CompressionTypes.None)
            {
                if (!string.IsNullOrEmpty(source))
                {
                    CompressionType = GetCompressionType(source);
                }
            }
            // The resolved target name is used only to delete a partially written file after a
            // failure.
            string target = string.IsNullOrEmpty(Target) ? (TargetStream as FileStream)?.Name ?? Target : Target;
            Stream sourceStream = SourceStream ?? File.OpenRead(Source);

            try
            {
                sourceStream = CreateZipInputStream(sourceStream);

                Stream targetStream = null;

                // When an archive result is set, no target is opened. The decoded stream becomes
                // an entry instead.
                if (ArchiveEnumerableResult == null)
                {
                    targetStream = TargetStream ?? File.Create(Target);
                }
                try
                {
                    if (ArchiveEnumerableResult == null)
                    {
                        StreamUtils.Copy(sourceStream, targetStream, GetBuffer());
                    }
                    else
                    {
                        // Only the last extension is stripped, so "data.csv.gz" becomes the entry
                        // name "data.csv".
                        var name = Path.GetFileNameWithoutExtension(source);

                        var entry = new FileInfoStream(sourceStream, null, false)
                        {
                            Name = name,
                            FullName = name
                        };

                        ArchiveEnumerableResult.Add(entry);
                    }
                    if (!string.IsNullOrEmpty(source))
                        Log(string.Format(Res.Zip.LogDecompressedFile_1P, source));
                }
                catch (Exception)
                {
                    // Only a target this method created is closed and deleted, so a failed
                    // decompression leaves no partial file. A caller-supplied stream is left as it
                    // is.
                    if (TargetStream == null)
                    {
                        targetStream?.Close();
                        File.Delete(target);
                    }
                    throw;
                }
                finally
                {
                    if (TargetStream == null)
                        targetStream?.Close();
                }
            }
            finally
            {
                // When the stream was handed to the archive result, it stays open so the entry can
                // still be read later.
                if (ArchiveEnumerableResult == null)
                    sourceStream.Close();
            }
        }

        [NonSerialized]
        EnumerableResult fileEnumerableResult;
        public EnumerableResult ArchiveEnumerableResult
        {
            get { return fileEnumerableResult; }
            set { fileEnumerableResult = value; }
        }

        [NonSerialized]
        byte[] buffer;
        private byte[] GetBuffer()
        {
            // The buffer is allocated on first use and then reused by every later copy on this
            // instance.
            buffer = buffer ?? new byte[32 * 1024];
            return buffer;
        }

        /// <summary>
        /// Matching is a case-insensitive suffix test, so "LOG.TAR.Z" yields Unix and "x.GZ" yields
        /// GZip. Anything else, including an empty name, gives None.
        /// </summary>
        private CompressionTypes GetCompressionType(string target)
        {
            CompressionTypes ct = CompressionTypes.None;
            if (!string.IsNullOrEmpty(target))
            {
                target = target.ToLower();
                if (target.EndsWith(".gz"))
                {
                    ct = CompressionTypes.GZip;
                }
                else if (target.EndsWith(".bz2"))
                {
                    ct = CompressionTypes.BZip2;
                }
                else if (target.EndsWith(".z"))
                {
                    ct = CompressionTypes.Unix;
                }
            }
            return ct;
        }
        private Stream CreateZipInputStream(Stream sourceStream)
        {
            Stream zipStream = sourceStream;
            switch (CompressionType)
            {
                case CompressionTypes.GZip: zipStream = new GZipInputStream(sourceStream);
                    break;
                case CompressionTypes.BZip2: zipStream = new BZip2InputStream(sourceStream);
                    break;
                // Unix maps to SharpZipLib's deflate decoder, which pairs with the
                // DeflaterOutputStream used when compressing.
                case CompressionTypes.Unix: zipStream = new InflaterInputStream(sourceStream);
                    break;
                case CompressionTypes.None:
                    break;
                default: throw new Exception(Res.Zip.BadCompressionType); 
            }
            return zipStream;
        }
        private Stream CreateZipOutputStream(Stream sourceStream)
        {
            Stream zipStream = sourceStream;
            switch (CompressionType)
            {
                case CompressionTypes.GZip: zipStream = new GZipOutputStream(sourceStream);
                    break;
                // The 9 sets the bzip2 block size to its largest value.
                case CompressionTypes.BZip2: zipStream = new BZip2OutputStream(sourceStream, 9);
                    break;
                case CompressionTypes.Unix: zipStream = new DeflaterOutputStream(sourceStream);
                    break;
                case CompressionTypes.None:
                    break;
                default:
                    throw new Exception(Res.Zip.BadCompressionType); 
            }
            return zipStream;
        }
    }
}
