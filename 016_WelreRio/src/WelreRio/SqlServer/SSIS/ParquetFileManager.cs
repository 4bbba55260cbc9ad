/*
 * Writes Parquet data from an SSIS component either to a file on disk or to a pipe stream stored
 * in a package variable. The constructor reads the compression and encoding settings from
 * component properties. InitializeWriter opens the target lazily and builds the writer. WriteTable
 * and WriteFlatColumns each append one row group. Flush closes the writer and the stream, so the
 * next InitializeWriter call starts a new split file. Dispose simply runs Flush.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Parquet;
using Parquet.Rows;
using Parquet.Schema;
using NetEx.IO;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class ParquetFileManager : IDisposable
    {
        private readonly string filePath;
        private ParquetWriter writer;
        private Stream stream;
        private readonly ParquetSchema parquetSchema;
        private readonly ComponentHelper helper;
        private readonly string fileVariableName;
        private readonly CompressionMethod compressionMethod;
        private readonly CompressionLevel compressionLevel;
        private readonly bool useDictionaryEncoding;
        private readonly bool useDeltaBinaryPackedEncoding;
        /// <summary>
        /// Counts Flush calls; once it is above zero and no suffix is given, InitializeWriter adds
        /// it to the file name.
        /// </summary>
        private int splitCounter = 0;

        public ParquetFileManager(string filePath, ParquetSchema parquetSchema, ComponentHelper helper)
        {
            this.filePath = filePath;
            this.parquetSchema = parquetSchema;
            this.helper = helper;

            // When this is non-empty, the variable decides the target in InitializeWriter and
            // filePath is ignored.
            this.fileVariableName = helper.GetPropertyAsString(Constants.File.VariableName, string.Empty, null, null, null);
            this.compressionMethod = helper.GetPropertyValue(Constants.File.Compression, CompressionMethod.Snappy);
            this.compressionLevel = helper.GetPropertyValue(Constants.File.CompressionLevel, CompressionLevel.Optimal);
            this.useDictionaryEncoding = helper.GetPropertyValue(Constants.Parquet.UseDictionaryEncoding, true);
            this.useDeltaBinaryPackedEncoding = helper.GetPropertyValue(Constants.Parquet.UseDeltaBinaryPackedEncoding, true);
        }

        public void InitializeWriter()
        {
            InitializeWriter(null);
        }

        public void InitializeWriter(string suffix)
        {
            // Returns at once while a writer is open, so callers can call it before every write
            // without reopening the target.
            if (writer != null)
                return;

            string resolvedFilePath = string.Empty;

            if (!string.IsNullOrEmpty(fileVariableName))
            {
                TypeCode typeCode;
                object fileVariableValue = helper.GetVariableAndType(fileVariableName, out typeCode);

                switch (typeCode)
                {
                    // An Object-typed variable receives a new pipe stream instead of a file; the
                    // variable is locked only while the stream is assigned, and the finally block
                    // unlocks it even if assignment throws.
                    case TypeCode.Object:
                        IDTSVariables100 variables = null;
                        helper.GetVariableDispenser().LockOneForWrite(fileVariableName, ref variables);

                        try
                        {
                            IDTSVariable100 fileVariable = variables[fileVariableName];

                            stream = new PipeStreamEx() { CanFlush = false };
                            (stream as PipeStreamEx).Name = (fileVariable as IDTSName100).Description;
                            fileVariable.Value = stream;
                        }
                        finally
                        {
                            variables.Unlock();
                        }
                        break;

                    case TypeCode.String:
                        resolvedFilePath = fileVariableValue.ToString();
                        break;

                    default:
                        throw new Exception(string.Format(Res.Common.UnhandledType_1P, typeCode));
                }
            }
            else
            {
                resolvedFilePath = filePath;
            }

            // The file branch runs only when no pipe stream was set; an empty resolved path leaves
            // stream null.
            if (stream == null && !string.IsNullOrEmpty(resolvedFilePath))
            {
                var folder = Path.GetDirectoryName(resolvedFilePath);
                if (!string.IsNullOrWhiteSpace(folder))
                    Directory.CreateDirectory(folder);

                string physicalFilePath = resolvedFilePath;
                // Example: C:\out\data.parquet with suffix "_a" gives C:\out\data_a.parquet; with
                // no suffix and splitCounter 2 it gives C:\out\data_2.parquet.
                if (suffix != null)
                {
                    physicalFilePath = Path.Combine(folder ?? string.Empty,
                        Path.GetFileNameWithoutExtension(resolvedFilePath) + suffix + Path.GetExtension(resolvedFilePath));
                }
                else if (splitCounter > 0)
                {
                    physicalFilePath = Path.Combine(folder ?? string.Empty,
                        string.Format("{0}_{1}{2}", Path.GetFileNameWithoutExtension(resolvedFilePath), splitCounter,
                            Path.GetExtension(resolvedFilePath)));
                }

                // Only suffixed names are checked for existing files; otherwise FileMode.Create
                // replaces any existing file.
                if (suffix != null && File.Exists(physicalFilePath))
                    throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, Res.ParquetDestination.OutputSplitFileAlreadyExists, physicalFilePath));

                stream = new FileStream(physicalFilePath, FileMode.Create, FileAccess.Write, FileShare.None);
            }

            var parquetOptions = new ParquetOptions()
            {
                UseDictionaryEncoding = useDictionaryEncoding,
                UseDeltaBinaryPackedEncoding = useDeltaBinaryPackedEncoding
            };

            // Blocks synchronously on the async factory; compression settings are applied right
            // after creation, before any row group is written.
            writer = ParquetWriter.CreateAsync(parquetSchema, stream, parquetOptions).GetAwaiter().GetResult();
            writer.CompressionMethod = compressionMethod;
            writer.CompressionLevel = compressionLevel;
        }

        public void Flush()
        {
            // The writer is disposed while the stream is still open, so the writer's final output
            // reaches it before the stream is closed.
            Utils.FlushStream(stream);

            writer?.Dispose();
            writer = null;

            stream?.Dispose();
            stream = null;
            // Incremented even when nothing was open, so repeated Flush calls still advance the
            // split number.
            splitCounter++;
        }

        public void WriteTable(Table table)
        {
            // Each call writes exactly one row group; InitializeWriter must have run first, since
            // writer is used without a null check.
            using (ParquetRowGroupWriter groupWriter = writer.CreateRowGroup())
                groupWriter.WriteAsync(table).GetAwaiter().GetResult();
            stream.Flush();
        }

        public void WriteFlatColumns(List<FlatColumnBuffer> flatColumns)
        {
            using (ParquetRowGroupWriter groupWriter = writer.CreateRowGroup())
            {
                // Columns are written in list order, and each buffer is cleared after writing so
                // it can be filled for the next row group.
                foreach (FlatColumnBuffer outputColumnBuffer in flatColumns)
                {
                    groupWriter
                    .WriteColumnAsync(outputColumnBuffer.CreateDataColumn())
                    .GetAwaiter().GetResult();
                    outputColumnBuffer.Clear();
                }
            }
            stream.Flush();
        }

        public void Dispose()
        {
            // Because this is just Flush, disposing also increments splitCounter and releases the
            // stream or file.
            Flush();
        }
    }
}
