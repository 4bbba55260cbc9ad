/*
 * Turns a zip or tar input stream into a non-generic sequence of FileInfoStream items, one per
 * archive entry, reading the entries forward from the shared stream. The enumerable only captures
 * the stream. Each enumerator advances the stream with GetNextEntry and wraps it, positioned at
 * the current entry, together with that entry's name and size.
 */
using ICSharpCode.SharpZipLib.Tar;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class ArchiveFileEnumerable : IEnumerable
    {
        readonly Stream archiveStream;

        public ArchiveFileEnumerable(Stream archiveStream)
        {
            this.archiveStream = archiveStream;
        }

        public IEnumerator GetEnumerator()
        {
            // Every enumerator shares the same forward-only stream, so a second enumeration
            // continues from wherever the first one stopped.
            return new ArchiveFileEnumerator(archiveStream);
        }
    }

    public class ArchiveFileEnumerator : IEnumerator
    {
        readonly Stream archiveStream;
        ZipEntry zipEntry;
        TarEntry tarEntry;
        FileInfoStream fileInfoStream;

        public ArchiveFileEnumerator(Stream archiveStream)
        {
            this.archiveStream = archiveStream;
        }

        public object Current => fileInfoStream;

        public bool MoveNext()
        {
            if (archiveStream is ZipInputStream zis)
            {
                zipEntry = zis.GetNextEntry();
                if (zipEntry == null)
                    return false;

                // Zip entries carry a CRC and a timestamp, and the timestamp fills both the
                // modified and the created time. The tar entries below get neither.
                fileInfoStream = new FileInfoStream(zis, zipEntry.Crc.ToString(), true)
                {
                    FullName = zipEntry.Name,
                    Name = Path.GetFileName(zipEntry.Name),
                    Size = zipEntry.Size,
                    ModifiedTime = zipEntry.DateTime,
                    CreatedTime = zipEntry.DateTime
                };
            }
            else if (archiveStream is TarInputStream tis)
            {
                tarEntry = tis.GetNextEntry();
                if (tarEntry == null)
                    return false;

                fileInfoStream = new FileInfoStream(tis, null, true)
                {
                    FullName = tarEntry.Name,
                    Name = Path.GetFileName(tarEntry.Name),
                    Size = tarEntry.Size
                };
            }
            else
            {
                // A stream that is neither a zip nor a tar input stream yields an empty sequence.
                return false;
            }

            return true;
        }

        public void Reset()
        {
        }

        public void Dispose()
        {
            archiveStream?.Dispose();
        }
    }
}
