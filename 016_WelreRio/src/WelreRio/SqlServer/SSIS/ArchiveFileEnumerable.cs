namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.Collections;
    using System.IO;
    using ICSharpCode.SharpZipLib.Tar;
    using ICSharpCode.SharpZipLib.Zip;

    // Summary:
    //     Provides a simple, forward-only cursor for archived files.
    internal sealed class ArchiveFileEnumerable : IEnumerable
    {
        //
        // Summary:
        //     Initializes a new instance of the ArchiveFileEnumerable class.
        //
        // Parameters:
        //   archiveStream:
        //     The stream containing the archive files to enumerate.
        public ArchiveFileEnumerable(Stream archiveStream)
        {
            this.inputStream = archiveStream;
        }

        public IEnumerator GetEnumerator()
        {
            return new ArchiveFileEnumerator(inputStream);
        }

        readonly Stream inputStream;
    }

    // Summary:
    //     Supports a simple iteration over archived files.
    public class ArchiveFileEnumerator : IEnumerator
    {
        //
        // Summary:
        //     Initializes a new instance of the ArchiveFileEnumerator class.
        //
        // Parameters:
        //   archiveStream:
        //     A stream for the archive file.
        public ArchiveFileEnumerator(Stream archiveStream)
        {
            inputStream = archiveStream;
        }

        //
        // Returns:
        //     The current element in the collection.
        public object Current
        {
            get { return fileInfoStream; }
        }

        //
        // Returns:
        //     true if the enumerator was successfully advanced to the next element; false
        //     if the enumerator has passed the end of the collection.
        public bool MoveNext()
        {
            // Only zip and tar input streams are understood. Any other stream type ends the
            // enumeration at once, with no error.
            ZipInputStream zipInputStream;
            if ((zipInputStream = inputStream as ZipInputStream) != null)
            {
                // Reading the next entry moves the shared stream forward, so the stream held by
                // the previous Current can no longer be read.
                zipEntry = zipInputStream.GetNextEntry();
                if (zipEntry == null)
                    return false;
                // The entry's CRC is passed as a string. Zip stores no creation time, so both
                // times take the entry's modified time.
                fileInfoStream = new FileInfoStream(zipInputStream, zipEntry.Crc.ToString(), true)
                {
                    FullName = zipEntry.Name,
                    Name = Path.GetFileName(zipEntry.Name),
                    Size = zipEntry.Size,
                    ModifiedTime = zipEntry.DateTime,
                    CreatedTime = zipEntry.DateTime
                };
            }
            else
            {
                TarInputStream tarInputStream;
                if ((tarInputStream = inputStream as TarInputStream) != null)
                {
                    // Tar entries carry no CRC, so null is passed and no times are set.
                    tarEntry = tarInputStream.GetNextEntry();
                    if (tarEntry == null)
                        return false;
                    // Current wraps the archive stream itself, positioned at this entry's data,
                    // rather than a copy of it.
                    fileInfoStream = new FileInfoStream(tarInputStream, null, true)
                    {
                        FullName = tarEntry.Name,
                        Name = Path.GetFileName(tarEntry.Name),
                        Size = tarEntry.Size
                    };
                }
                else
                    return false;
            }
            return true;
        }

        //
        // Summary:
        //     Sets the enumerator to its initial position, which is before the first element
        //     in the collection.
        public void Reset()
        {
        }

        // Summary:
        //     Releases all resources used by the ArchiveFileEnumerator.
        public void Dispose()
        {
            if (inputStream != null)
                inputStream.Dispose();
        }

        readonly Stream inputStream;
        ZipEntry zipEntry;
        TarEntry tarEntry;
        FileInfoStream fileInfoStream;
    }
}
